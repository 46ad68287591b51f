/*
 * Button handlers for menus and level UI: each scene change hides this object and goes through
 * Utility so the loading overlay shows, while the rest toggle menus, open web pages, quit or mute
 * sound. Start caches Utility and shows the sound on or off button to match the current volume.
 */
using UnityEngine;

public class UtilityUI : MonoBehaviour {

    Utility util;
    
    public void LoadNextLevel()
    {        
        gameObject.SetActive(false);
        // Loads the next build index after the current scene.
        util.LoadLevel(Application.loadedLevel + 1);
    }

    public void LoadCurrentLevel()
    {
        gameObject.SetActive(false);
        // Reloads the current scene and makes Utility show an ad right after.
        util.showAdAfterNextLoad = true;
        util.LoadLevel(Application.loadedLevel);
    }

    public void LoadMainMenu()
    {
        gameObject.SetActive(false);
        util.LoadLevel(0);
    }

    public void LoadStore()
    {
        gameObject.SetActive(false);
        // Flags the store for the main menu scene, index 0, before loading it.
        util.loadStore = true;
        util.LoadLevel(0);
    }

    public void MenuEnable(GameObject g)
    {
        g.SetActive(true);
    }

    public void MenuDisable(GameObject g)
    {
        g.SetActive(false);
    }

    public void LinkMoreGames()
    {
        Application.OpenURL("https://play.google.com/store/apps/developer?id=Example+Studio");
    }

    public void LinkCC()
    {
        Application.OpenURL("http://creativecommons.org/licenses/by/3.0/");
    }

    public void LinkCredit()
    {
        Application.OpenURL("http://incompetech.com");
    }

    public void Quit()
    {
        Application.Quit();
    }

    public void SoundOnOff(bool b)
    {
        // Mutes or restores all audio through the global listener volume.
        AudioListener.volume = b ? 1 : 0;
    }

	// Use this for initialization
	void Start () {
        util = Utility.instance;
        // Both objects must exist, be active and carry these exact names, or SetActive below
        // fails.
        GameObject soundOnButton = GameObject.Find("SoundOnButton");
        GameObject soundOffButton = GameObject.Find("SoundOffButton");

        soundOnButton.SetActive(AudioListener.volume != 0);

        soundOffButton.SetActive(AudioListener.volume == 0);
	}
}
