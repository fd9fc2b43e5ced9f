using GoogleMobileAds.Api;

namespace GoogleMobileAds.Common
{
    internal interface IGoogleMobileAdsInterstitialClient
    {
        // Create an interstitial.
        void CreateInterstitialAd(string adUnitId);

        // Load an AdRequest with the interstitial.
        void LoadAd(AdRequest request);

        // Determine if the interstitial has loaded.
        bool IsLoaded();

        // Show the interstitial. Can only be called if the IsLoaded returns true.
        void ShowInterstitial();

        // Destroy the interstitial.
        void DestroyInterstitial();

        /// <summary>
        /// Sends purchases started from this interstitial to the given listener, together with the
        /// Android public key.
        /// </summary>
        void SetInAppPurchaseParams(IInAppPurchaseListener listener, string androidPublicKey);
    }
}
