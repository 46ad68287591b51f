/*
 * Holds the main menu's panels and widgets behind a singleton that is set in Awake or found on
 * demand. When Utility's loadStore flag is set, Start clears the flag and opens the store panel
 * instead of the main one.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIElementsMainMenu : MonoBehaviour {

	public static UIElementsMainMenu _instance;
	public static UIElementsMainMenu instance{
		get{
			if (_instance == null){
				_instance = FindObjectOfType<UIElementsMainMenu>();
			}
			return _instance;
		}
	}

	[Space(20)]
	public GameObject menuMain;
	public GameObject menuStore;

	public Button selectButton;
	public Text selectButtonText;

	public Text creditsText;

	void Awake(){
		_instance = this;
	}

	void Start(){

		if (Utility.instance.loadStore){
			Utility.instance.loadStore = false;
			menuMain.SetActive(false);
			menuStore.SetActive(true);
		}
	}

}
