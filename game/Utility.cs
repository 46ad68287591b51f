/*
 * Persistent singleton for scene loading, a full-screen loading overlay, AdMob banner and
 * interstitial ads, and the back key. instance finds an existing Utility or instantiates the
 * "Utility" prefab from Resources, keeping it across scene loads. Each LoadLevel sets loading,
 * which makes OnGUI draw loadingTexture over the screen; OnLevelWasLoaded clears it and requests
 * an interstitial on any scene but index 0. Interstitial starts a timed ad phase: Update freezes
 * game time, shows the ad once loaded, and ends the phase after five real seconds, as does the app
 * regaining focus.
 */
using UnityEngine;
using System.Collections;
using GoogleMobileAds;
using GoogleMobileAds.Api;

public class Utility : MonoBehaviour {

    static Utility _instance;
    public string bannerID = "YOUR_BANNER_AD_UNIT_ID";
    public string interstitialID = "YOUR_INTERSTITIAL_AD_UNIT_ID";
    public Texture2D loadingTexture;
    public bool loading;
    public bool amazon;
    InterstitialAd interstitial;
    BannerView banner;

    /// <summary>
    /// loadingAd marks the ad phase; t is when it began and t2 the real seconds elapsed since.
    /// </summary>
    bool loadingAd;
    float t;
    float t2;

    public bool loadStore;
    /// <summary>
    /// Read and cleared by OnLevelWasLoaded to force an ad right after the next scene loads.
    /// </summary>
    public bool showAdAfterNextLoad;

    //Script Data
    public int selectedObjectId;

    public static Utility instance
    {
        get
        {
            
            // Only a lazy lookup through this getter marks the object DontDestroyOnLoad; Awake
            // alone does not.
            if (_instance == null)
            {
                
                _instance = FindObjectOfType<Utility>();
                //If no script is found (no object with it exists), create one.
                if (_instance == null)
                {
                    GameObject utilityScriptObject = Instantiate(
                    Resources.Load("Utility", typeof(GameObject)),
                    Vector3.zero, Quaternion.identity) as GameObject;
                    utilityScriptObject.name = "Utility";

                    _instance = utilityScriptObject.GetComponent<Utility>();
                }

                //Mark as don't destroy on load
                DontDestroyOnLoad(_instance.gameObject);

            }
            return _instance;
        }
    }

    void Awake()
    {
        // Replaces any earlier instance with this one.
        _instance = this;
            
    }
    // Update is called once per frame
    void Update()
    {
        // Keeps the screen from dimming, reapplied every frame.
        Screen.sleepTimeout = (int)SleepTimeout.NeverSleep;
        if (loadingAd)
        {
            // Freezes scaled time during the ad phase; realtimeSinceStartup keeps running, so the
            // timeout still counts.
            Time.timeScale = 0;
            t2 = Time.realtimeSinceStartup - t;
            if (interstitial != null && interstitial.IsLoaded())
                interstitial.Show();
            // With t at 12.0 the phase ends once real time passes 17.0, restoring time scale and
            // dropping the ad.
            if (Time.realtimeSinceStartup - t > 5)
            {
                loadingAd = false;
                loading = false;
                DestroyInterstitial();
                Time.timeScale = 1;
            }
        }
        else if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (Application.loadedLevel == 0)
                Application.Quit();
            else
                Application.LoadLevel(0);
           
        }


    }

    public void LoadLevel(int i)
    {
        // Set before loading so the overlay covers the switch until OnLevelWasLoaded clears it.
        loading = true;        
        Application.LoadLevel(i);
    }

    public void LoadLevel(string s)
    {
        loading = true;
        Application.LoadLevel(s);
    }

    void OnLevelWasLoaded(int i)
    {
       
        loading = false;
        if (i != 0)
        {
            // Requests an ad ahead of time on every non-menu scene.
            LoadInterstitial();
        }
        if (showAdAfterNextLoad)
        {
            LoadInterstitial();
            // Starts the ad phase at once on this load and clears the one-shot flag.
            Interstitial();
            showAdAfterNextLoad = false;
        }
            
    }

    void OnApplicationFocus(bool pauseStatus)
    {
        // Regaining focus during the ad phase ends it, restores time and requests a fresh ad.
        if (loadingAd && pauseStatus)
        {
            loadingAd = false;
            loading = false;
            DestroyInterstitial();
            Time.timeScale = 1;
            LoadInterstitial();
        }
    }

    void OnGUI()
    {
        if (loading)
        {
            GUI.depth = -1;
            // Disables GUI controls drawn after this point while the overlay is up.
            GUI.enabled = false;
            GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), loadingTexture);
            GUI.depth = 0;
        }
        else
        {
            GUI.enabled = true;
        }
    }

    public void SetSelection(int i)
    {
        selectedObjectId = i;
    }

    //Admob Controls
    public void LoadBanner()
    {
        // Creates one top SmartBanner on first call; each call requests a new ad into it.
        if (banner == null)
            banner = new BannerView(bannerID, AdSize.SmartBanner, AdPosition.Top);
        banner.LoadAd(new AdRequest.Builder().Build());
    }

    public void ShowBanner()
    {
        if (banner != null)
            banner.Show();
    }

    public void HideBanner()
    {
        if (banner != null)
            banner.Hide();
    }

    public void DestroyBanner()
    {
        if (banner != null)
        {
            banner.Destroy();
            banner = null;
        }
    }

    public void LoadInterstitial()
    {
        if (interstitial == null)
            interstitial = new InterstitialAd(interstitialID);
        interstitial.LoadAd(new AdRequest.Builder().Build());
    }

    public void ShowInterstitial()
    {
        if (interstitial != null && interstitial.IsLoaded())
        {
            interstitial.Show();
        }
        else
        {
            // If nothing is loaded yet it requests one, which Update can show later in the phase.
            LoadInterstitial();
        }
    }

    public void DestroyInterstitial()
    {
        if (interstitial != null)
        {
            interstitial.Destroy();
            interstitial = null;
        }
    }
    /// <summary>
    /// Entry point for a timed ad phase.
    /// </summary>
    public void Interstitial()
    {
        StartCoroutine(InterstitialIE());
    }

	IEnumerator InterstitialIE()
    {
        loadingAd = true;
        loading = true;
        t = Time.realtimeSinceStartup;
        ShowInterstitial();
        // The coroutine finishes on the next frame; Update does the showing and the timing.
        yield return null;

    }
    
}
