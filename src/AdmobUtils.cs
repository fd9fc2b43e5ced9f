/*
 * Keeps one shared banner and one shared interstitial in static fields and drives them through the
 * Google Mobile Ads API. The banner is created and loaded on its first show, and after that it is
 * only shown or hidden. The interstitial is attempted on every third counted call. Closing it
 * resets the count and loads a fresh ad.
 */
using System;
using GoogleMobileAds.Api;
using UnityEngine;

[Serializable()]
public class AdmobUtils 
{
  public static BannerView bannerView = null;
  public static InterstitialAd interstitial;

  public static void showAdmobBanner()
  {
    if (bannerView == null)
    {
      _showAdmobBanner();
    }
    else
    {
      bannerView.Show();
    }
  }

  public static void destroyBanner()
  {
    if (bannerView != null)
    {
      bannerView.Hide();
    }
  }

  private static void _showAdmobBanner() 
  {
    bannerView = new BannerView("YOUR_BANNER_AD_UNIT_ID", AdSize.SmartBanner, AdPosition.Bottom);
    AdRequest request = new AdRequest.Builder().Build();
    bannerView.LoadAd(request);
  }


  public static int playCount = 0;


  public static void showInterstitialByPlayCount()
  {
    // Calls made with the count at 0 and 1 only increment it. From the third call on, each call
    // tries to show the ad, and the count stays at 2 until the ad is closed.
    if (playCount >= 2)
    {
      try
      {
        showInterstitial();
      }
      catch (Exception)
      {}
    }
    else
    {
      playCount ++;
    }
  }

  public static void showInterstitial()
  {
	// When no ad exists yet, this call only requests one, so the first show attempt displays
	// nothing.
	if (interstitial == null)
	{
	  loadInterstitial();
	  return;
	}
    
    if (interstitial.IsLoaded()) {
      interstitial.Show();
    }
    else
    {
      loadInterstitial();
    }
  }


  public static bool isInterstitialLoaded()
  {
    if (interstitial == null)
    {
      return false;
    }
    
    return interstitial.IsLoaded();
  }



  // Initialize an InterstitialAd.
  public static void loadInterstitial()
  {
      // Each load discards the previous ad and subscribes the close handler on the new instance.
      if (interstitial != null) interstitial.Destroy();
      interstitial = new InterstitialAd("YOUR_INTERSTITIAL_AD_UNIT_ID");
    
      // Create an empty ad request.
      AdRequest request = new AdRequest.Builder().Build();
      // Load the interstitial with the request.
      interstitial.LoadAd(request);
      interstitial.AdClosed += HandleAdClosed;
  }

  // Handle the ad closed event.
  public static void HandleAdClosed(object sender, EventArgs args)
  {
    playCount = 0;
    loadInterstitial();
  }
}
