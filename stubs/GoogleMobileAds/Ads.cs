// Stand-in for the AdMob plug-in (GoogleMobileAds.Api): no ad is served here. Each call but IsLoaded, which the game asks
// every frame while it waits for an ad, logs a line with its kind and ad unit id; a request gets no ad back, so IsLoaded stays
// false and Show shows nothing.
using UnityEngine;

namespace GoogleMobileAds.Api
{
	public class AdSize
	{
		public static readonly AdSize SmartBanner = new AdSize();
	}

	public class AdRequest
	{
		public class Builder
		{
			public AdRequest Build()
			{
				return new AdRequest();
			}
		}
	}

	public class BannerView
	{
		private string adUnitId;

		public BannerView(string adUnitId, AdSize adSize, AdPosition position)
		{
			this.adUnitId = adUnitId;
			Debug.Log("Ad: banner for " + adUnitId + " created at " + position);
		}

		public void LoadAd(AdRequest request)
		{
			Debug.Log("Ad: banner for " + adUnitId + " requested, none served");
		}

		public void Show()
		{
			Debug.Log("Ad: banner for " + adUnitId + " shown");
		}

		public void Hide()
		{
			Debug.Log("Ad: banner for " + adUnitId + " hidden");
		}

		public void Destroy()
		{
			Debug.Log("Ad: banner for " + adUnitId + " destroyed");
		}
	}

	public class InterstitialAd
	{
		private string adUnitId;

		public InterstitialAd(string adUnitId)
		{
			this.adUnitId = adUnitId;
			Debug.Log("Ad: interstitial for " + adUnitId + " created");
		}

		public void LoadAd(AdRequest request)
		{
			Debug.Log("Ad: interstitial for " + adUnitId + " requested, none served");
		}

		public bool IsLoaded()
		{
			return false;
		}

		public void Show()
		{
			Debug.Log("Ad: interstitial for " + adUnitId + " not shown, none loaded");
		}

		public void Destroy()
		{
			Debug.Log("Ad: interstitial for " + adUnitId + " destroyed");
		}
	}
}
