/*
 * The game's one wrapper over its third-party services (IThirdPary plus rewarded ads): ads through
 * the ads SDK, analytics events as a printed record, sign-in and achievements through
 * PlatformScript, and the contact e-mail through the device's mail app.
 */
using System;
using UnityEngine;

namespace PRIRONOR.ThirdParty
{
    public class ThirdParty : IThirdPary
    {
        private const string SUPPORT_EMAIL = "support@example.com";

        private static ThirdParty instance;

        public static ThirdParty Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new ThirdParty();
                }
                return instance;
            }
        }

        public void Init()
        {
            Debug.Log("ThirdParty: services ready");
        }

        public void SendEvent(string eventName, string jsonString)
        {
            Debug.Log("ThirdParty: event " + eventName + " " + jsonString);
        }

        public void ShowInterstitialAds()
        {
            AdsStandIn.ShowInterstitial();
        }

        public void ShowRewardedAds(Action<bool> onFinished)
        {
            AdsStandIn.ShowRewarded(onFinished);
        }

        public void ShowBannerAds(bool isShow)
        {
            Debug.Log("ThirdParty: banner " + (isShow ? "shown" : "hidden"));
        }

        public void OfferGoogleSignIn()
        {
            PlatformScript.Instance.SignInGooglePlatform();
        }

        public void OpenAchievement()
        {
            PlatformScript.Instance.OpenAchievement();
        }

        public void UnlockAchievement(string achievementId)
        {
            PlatformScript.Instance.UnlockAchievement(achievementId);
        }

        public void SendEmail()
        {
            Application.OpenURL("mailto:" + SUPPORT_EMAIL);
        }
    }
}
