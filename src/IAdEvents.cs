namespace JalvoVio.Internal.Ads
{
    /// <summary>
    /// What the game calls on its interstitial ad object.
    /// </summary>
    public interface IAdEvents
    {
        void InitSdk(string id, string bannerId);

        void ApplicationQuitRequest();

        bool IsFullScreenAdLoaded();

        void ShowFullscreenAd();

        void RequestInterstitial();

        bool IsBannerLoaded();

        void ShowBannerAd();

        void HideBannerAd();

        void RequestBanner();
    }
}
