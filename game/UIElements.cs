using UnityEngine;
using UnityEngine.UI;

public class UIElements : MonoBehaviour {

	public static UIElements _instance;
	/// <summary>
	/// In Game Menu
	/// </summary>
	public GameObject menuIngame;

	/// <summary>
	/// Win Menu
	/// </summary>
	public GameObject menuWin;

	/// <summary>
	/// Lose Menu
	/// </summary>
	public GameObject menuGameOver;

	/// <summary>
	/// Next level button
	/// </summary>
	public Button nextLevelButton;

	/// <summary>
	/// Active car indicator
	/// </summary>
	public Text activeCarsText;

	/// <summary>
	/// Cleard level text
	/// </summary>
	public Text clearedLevelText;

	/// <summary>
	/// Credits gained text.
	/// </summary>
	public Text creditsGainedText;

	/// <summary>
	/// Health bar
	/// </summary>
	public Image healthBarImage;

	/// <summary>
	/// This falls back to a scene search when read before Awake has run, e.g. from another object's
	/// Awake.
	/// </summary>
	public static UIElements instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType<UIElements>();
			}
			return _instance;
		}
	}
	
	
	void Awake()
	{
		// Awake overwrites any cached instance, so the last one loaded wins.
		_instance = this;
	}

	
}
