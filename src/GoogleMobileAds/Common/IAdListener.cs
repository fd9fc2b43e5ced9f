namespace GoogleMobileAds.Common
{
    // This interface places minimal dependencies on the ad class.
    internal interface IAdListener
    {
        /// <summary>
        /// Ad events are raised through these calls, one per stage of an ad's lifecycle.
        /// </summary>
        void FireAdLoaded();

        void FireAdFailedToLoad(string message);

        void FireAdOpened();

        void FireAdClosing();

        void FireAdClosed();

        void FireAdLeftApplication();
    }

}
