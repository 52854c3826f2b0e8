/*
 * Contract for a third-party service wrapper: initialization, events with JSON payloads,
 * interstitial and banner ads, Google sign-in, achievements and email.
 */
namespace PRIRONOR.ThirdParty
{
    public interface IThirdPary
    {
        void Init();

        void SendEvent(string eventName, string jsonString);
        void ShowInterstitialAds();
        void ShowBannerAds(bool isShow);
        void OfferGoogleSignIn();
        void OpenAchievement();
        void UnlockAchievement(string achievementId);
        void SendEmail();
    }
}
