// Stand-in for the Google Mobile Ads plug-in's ad classes (GoogleMobileAds.Api): no ad network
// is reached; a banner and interstitials are shown by printing them.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
	public class AdRequest
	{
		public class Builder
		{
			public AdRequest Build() { return new AdRequest(); }
		}
	}

	public class AdSize
	{
		public static AdSize SmartBanner = new AdSize("SmartBanner");
		private readonly string name;
		private AdSize(string name) { this.name = name; }
		public override string ToString() { return name; }
	}

	public class BannerView
	{
		private readonly string adUnitId;
		private readonly AdSize size;
		private readonly AdPosition position;

		public BannerView(string adUnitId, AdSize adSize, AdPosition position)
		{
			this.adUnitId = adUnitId;
			size = adSize;
			this.position = position;
		}

		public void LoadAd(AdRequest request) { Show(); }
		public void Show() { Debug.Log("Ad: banner " + adUnitId + " (" + size + ") shown at " + position); }
		public void Hide() { Debug.Log("Ad: banner " + adUnitId + " hidden"); }
	}

	public class InterstitialAd
	{
		private readonly string adUnitId;
		private bool loaded;
		public event EventHandler<EventArgs> AdClosed;

		public InterstitialAd(string adUnitId) { this.adUnitId = adUnitId; }

		public void LoadAd(AdRequest request)
		{
			loaded = true;
			Debug.Log("Ad: interstitial " + adUnitId + " loaded");
		}

		public bool IsLoaded() { return loaded; }

		// The ad is shown, then closed by the user at once.
		public void Show()
		{
			if (!loaded) return;
			loaded = false;
			Debug.Log("Ad: interstitial " + adUnitId + " shown");
			if (AdClosed != null) AdClosed(this, EventArgs.Empty);
		}

		public void Destroy()
		{
			loaded = false;
			Debug.Log("Ad: interstitial " + adUnitId + " destroyed");
		}
	}
}
