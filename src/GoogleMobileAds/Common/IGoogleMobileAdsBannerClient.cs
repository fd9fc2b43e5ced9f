using GoogleMobileAds.Api;

namespace GoogleMobileAds.Common
{
    // This interface places minimal dependencies on the chosen client implementation.
    internal interface IGoogleMobileAdsBannerClient
    {
        // Create a BannerView.
        void CreateBannerView(string adUnitId, AdSize adSize, AdPosition position);

        // Load an AdRequest with the BannerView.
        void LoadAd(AdRequest request);

        // Show the banner.
        void ShowBannerView();

        // Hide the banner.
        void HideBannerView();

        // Destory the banner.
        void DestroyBannerView();
    }
}
