/*
 * Shows a notice once: Close stores ReadCookie as 1 in PlayerPrefs, and Start destroys the popup
 * on every later run.
 */
using UnityEngine;

public class CookiePopup : MonoBehaviour {

	// Use this for initialization
	void Start () {
		if (PlayerPrefs.GetInt("ReadCookie") == 1)
		{
			Destroy(gameObject);
		}
	}
	
	void OnGUI () {
	
	}
	
	public void Close()
	{
		PlayerPrefs.SetInt("ReadCookie", 1);
		Destroy(gameObject);
	}
	
	public void Link()
	{
		Application.OpenURL("");
	}
}
