/*
 * Exercises the main menu scene: level pages and locks, the car store with its credits and
 * unlocks, links, sound, the cookie notice, cross promotion, Escape handling and the logged ad
 * calls. Each test starts the program with any saved PlayerPrefs values and drives it with clicks,
 * key presses and frames. It then checks scene objects, saved values, Host flags and the captured
 * log.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests : Game
{
	[Fact]
	public void LevelSelectionLoadsAnUnlockedLevelAndTurnsPages()
	{
		// An unlocked button shows its number and the unlocked sprite. NextPage shows course 2,
		// with button 3 present and button 2 hidden, and a second NextPage wraps back to course 1.
		Start();
		Assert.Equal("1", Find<Transform>("1").GetChild(0).GetComponent<Text>().text);
		Assert.Equal("unlocked", Find<Image>("1").sprite.name);
		Run("click NextPage");
		Assert.Equal("Course 2", Text("CourseText"));
		Assert.True(Active("3"));
		Assert.False(Active("2"));
		Run("click NextPage");
		Assert.Equal("Course 1", Text("CourseText"));
		Run("click 1", "frames 1");
		Assert.Equal(1, Application.loadedLevel);
	}

	[Fact]
	public void LevelButtonsAboveTheSavedLevelAreLockedAndDead()
	{
		// With saved level 0, buttons 2 and 3 show the locked sprite and an empty label, and
		// clicking them loads nothing. Restarting with level 1 saved makes button 2 load its
		// level.
		Start(("level", 0));
		Assert.Equal("locked", Find<Image>("2").sprite.name);
		Assert.Equal("", Find<Transform>("2").GetChild(0).GetComponent<Text>().text);
		Run("click NextPage");
		Assert.Equal("locked", Find<Image>("3").sprite.name);
		Run("click 3", "click PreviousPage", "click 2", "frames 1");
		Assert.Equal(0, Application.loadedLevel);
		Start(("level", 1));
		Run("click 2", "frames 1");
		Assert.Equal(2, Application.loadedLevel);
	}

	[Fact]
	public void StoreUnlocksWithCreditsThenSelects()
	{
		// With 150 credits, car 0 starts out selected. Car 1 costs 100, so unlocking it leaves 50
		// and saves SelectionObject1 as 1; a second click selects it and saves SelectedObject.
		Start(("Credits", 150));
		Run("click StoreButton");
		Assert.Equal("Credits: 150", Text("CreditsText"));
		Assert.Equal("Selected", Text("SelectButtonText"));
		Assert.False(Find<Button>("SelectButton").interactable);
		Run("click NextCar");
		Assert.True(GameObject.Find("StoreCar1") != null && !Active("StoreCar0"));
		Assert.Equal("Unlock: 100", Text("SelectButtonText"));
		Run("click SelectButton");
		Assert.Equal("Credits: 50", Text("CreditsText"));
		Assert.Equal(50, PlayerPrefs.GetInt("Credits"));
		Assert.Equal(1, PlayerPrefs.GetInt("SelectionObject1"));
		Assert.Equal("Select", Text("SelectButtonText"));
		Run("click SelectButton");
		Assert.Equal("Selected", Text("SelectButtonText"));
		Assert.Equal(1, PlayerPrefs.GetInt("SelectedObject"));
		Assert.Equal(1, Utility.instance.selectedObjectId);
	}

	[Fact]
	public void StoreKeepsAnUnaffordableCarLockedAndWrapsAround()
	{
		// PreviousCar from car 0 wraps to car 2, priced at 1000. It is locked, its button is
		// disabled, and calling SelectButton directly spends nothing; NextCar wraps back to car 0.
		Start(("Credits", 150), ("SelectionObject2", 0));
		Run("click StoreButton", "click PreviousCar");
		Assert.Equal("Unlock: 1000", Text("SelectButtonText"));
		Assert.False(Find<Button>("SelectButton").interactable);
		Find<UIStore>("UIStore").SelectButton();
		Assert.Equal(150, PlayerPrefs.GetInt("Credits"));
		Run("click NextCar");
		Assert.Equal("Selected", Text("SelectButtonText"));
	}

	[Fact]
	public void SavedUnlocksAndSelectionSurviveARestart()
	{
		// After a restart with car 2 unlocked and selected, the store opens on car 2. Car 0,
		// reached by wrapping, reads Select, and going back reads Selected.
		Start(("SelectionObject2", 1), ("SelectedObject", 2));
		Run("click StoreButton");
		Assert.True(Active("StoreCar2"));
		Assert.Equal("Selected", Text("SelectButtonText"));
		Run("click NextCar");
		Assert.Equal("Select", Text("SelectButtonText"));
		Run("click PreviousCar");
		Assert.Equal("Selected", Text("SelectButtonText"));
	}

	[Fact]
	public void StoreButtonInALevelOpensTheMenuOnTheStore()
	{
		// From a lost level, the store button loads scene 0 with the store menu open and clears
		// loadStore.
		Start();
		Run("click 1", "frames 2");
		KillPlayer();
		Run("focus", "frames 1", "click StoreButton", "frames 2");
		Assert.Equal(0, Application.loadedLevel);
		Assert.True(Active("MenuStore"));
		Assert.False(Active("MenuMain"));
		Assert.False(Utility.instance.loadStore);
	}

	[Fact]
	public void CookieNoticeStaysClosedOnceRead()
	{
		// The cookie notice's Link logs an OpenURL line. Close hides the popup and saves
		// ReadCookie as 1, so a restart does not show the popup again.
		Start();
		Run("click Link");
		Assert.Contains("OpenURL: ", log.ToString());
		Run("click Close", "frames 1");
		Assert.False(Active("CookiePopup"));
		Assert.Equal(1, PlayerPrefs.GetInt("ReadCookie"));
		Start();
		Assert.False(Active("CookiePopup"));
	}

	[Fact]
	public void PromotionShowsAFetchedGameAndOpensItsLink()
	{
		// Within four frames the feed has been fetched and the banner shows its text and a
		// 64-pixel-wide image. Its link goes through OpenURL, and setting hide clears the banner
		// on the next frame.
		Start();
		Run("frames 4");
		Assert.True(Active("PromoBanner"));
		Assert.Equal("Try our puzzle game", Text("PromoText"));
		Assert.Equal(64, Find<Image>("PromoBanner").sprite.texture.width);
		Run("click PromoLink");
		Assert.Contains("OpenURL: http://promo.example/games/2", log.ToString());
		CrossPromoNewGUI.instance.hide = true;
		Run("frames 1");
		Assert.False(Active("PromoBanner"));
	}

	[Fact]
	public void PromotionFeedThatCannotBeFetchedIsLoggedAndShowsNothing()
	{
		// The promo object starts active so that the failure visibly deactivates it; the feed that
		// cannot be fetched logs an ERROR line.
		Start();
		GameObject g = Part("OtherPromo");
		CrossPromoNewGUI promo = g.AddComponent<CrossPromoNewGUI>();
		promo.crossPromoXMLUrlWeb = "promo/missing.xml";
		promo.promoObject = Part("OtherBanner");
		promo.promoObject.SetActive(true);
		g.SetActive(true);
		Run("frames 5");
		Assert.Contains("ERROR: ", log.ToString());
		Assert.False(promo.promoObject.activeSelf);
	}

	[Fact]
	public void MenuButtonsOpenLinksSwitchSoundAndQuit()
	{
		// Each of the three link buttons logs one OpenURL line. The sound toggle mutes the
		// AudioListener and stays muted across a level load, and Quit sets Host.quit.
		Start();
		Run("click MoreGamesButton", "click LicenseButton", "click MusicCreditButton");
		Assert.Equal(3, log.ToString().Split('\n').Count(l => l.StartsWith("OpenURL: http")));
		Run("click SoundOnButton");
		Assert.Equal(0f, AudioListener.volume);
		Assert.True(Active("SoundOffButton"));
		Run("click 1", "frames 2");
		Assert.True(Active("SoundOffButton"));
		Assert.False(Active("SoundOnButton"));
		Run("click SoundOffButton");
		Assert.Equal(1f, AudioListener.volume);
		Run("click MenuButton", "frames 2", "click QuitButton");
		Assert.True(Host.quit);
	}

	[Fact]
	public void UtilityIsKeptAcrossLoadsAndEscapeGoesBackThenQuits()
	{
		// Utility survives loads: loading is true right after a level click and false a frame
		// later, the instance is the same, and an interstitial has been requested. Escape in a
		// level returns to scene 0, and Escape in the menu quits.
		Start();
		Utility utility = Utility.instance;
		Run("click 1");
		Assert.True(utility.loading);
		Run("frames 1");
		Assert.False(utility.loading);
		Assert.Same(utility, Utility.instance);
		Assert.Contains("interstitial for YOUR_INTERSTITIAL_AD_UNIT_ID requested", log.ToString());
		Run("key Escape", "frames 1");
		Assert.Equal(0, Application.loadedLevel);
		Assert.Same(utility, Object.FindObjectOfType<Utility>());
		Run("key Escape", "frames 1");
		Assert.True(Host.quit);
	}

	[Fact]
	public void AdsLogEachBannerAndInterstitialCall()
	{
		// The expected log order shows that LoadBanner both creates and requests a banner, that
		// ShowBanner after DestroyBanner logs nothing, and that ShowInterstitial creates and
		// requests the interstitial.
		Start();
		Utility.instance.LoadBanner();
		Utility.instance.ShowBanner();
		Utility.instance.HideBanner();
		Utility.instance.DestroyBanner();
		Utility.instance.ShowBanner();
		Utility.instance.ShowInterstitial();
		string[] lines = log.ToString().Split('\n').Where(l => l.StartsWith("Ad: ")).Select(l => l.Trim()).ToArray();
		Assert.Equal(new[] {
			"Ad: banner for YOUR_BANNER_AD_UNIT_ID created at Top",
			"Ad: banner for YOUR_BANNER_AD_UNIT_ID requested, none served",
			"Ad: banner for YOUR_BANNER_AD_UNIT_ID shown",
			"Ad: banner for YOUR_BANNER_AD_UNIT_ID hidden",
			"Ad: banner for YOUR_BANNER_AD_UNIT_ID destroyed",
			"Ad: interstitial for YOUR_INTERSTITIAL_AD_UNIT_ID created",
			"Ad: interstitial for YOUR_INTERSTITIAL_AD_UNIT_ID requested, none served" }, lines);
	}
}
