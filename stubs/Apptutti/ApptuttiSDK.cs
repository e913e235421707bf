// Stand-in for the Apptutti ads, sign-in and billing SDK and its Java side: no service behind it.
// Ads are only written out, billing answers unpaid unless a test sets paid, and purchases live in memory.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace com.apptutti.sdk
{
    public class UserInfo
    {
        public string userId;
    }

    public class PurchaseInfo
    {
        public string productId, orderId, userId;
    }

    public class PayResult
    {
        public string productId, cpOrderId;
    }

    public record IInitListener(Action<UserInfo> onSuccess, Action<string> onFailure);

    public record IQueryListener(Action<List<PurchaseInfo>> onSuccess, Action<string> onFailure);

    public record IConsumeListener(Action onSuccess, Action<string> onFailure);

    public record IPayListener(Action<PayResult> onSuccess, Action<string> onFailure);

    public record IAdsListener(Action onAdsLoad, Action onAdsComplete);

    public class ApptuttiSDK
    {
        public static ApptuttiSDK instance;
        public bool adsEnabled = true, paid, useSDKExit = true;
        List<PurchaseInfo> purchases = new List<PurchaseInfo>();

        public static ApptuttiSDK GetInstance() => instance ??= new ApptuttiSDK();

        public void Init(IInitListener listener)
        {
            listener.onSuccess(new UserInfo { userId = Environment.UserName });
        }

        public bool IsAdsEnabled() => adsEnabled;

        public bool ShouldUseSDKExit() => useSDKExit;

        public void Exit()
        {
            Debug.Log("Apptutti: the game exits");
        }

        public void BannerAd()
        {
            Debug.Log("Apptutti: banner ad shown");
        }

        public void InterstitialAd()
        {
            Debug.Log("Apptutti: interstitial ad shown");
        }

        public void MoreGame()
        {
            Debug.Log("Apptutti: more games shown");
        }

        public void RewardedVideoAd(IAdsListener listener)
        {
            Debug.Log("Apptutti: rewarded video played");
            listener.onAdsLoad();
            listener.onAdsComplete();
        }

        public void Pay(string productId, string userId, IPayListener listener)
        {
            if (!paid)
            {
                listener.onFailure("Apptutti: payment for " + productId + " not made");
                return;
            }
            PurchaseInfo purchase = new PurchaseInfo { productId = productId, orderId = Guid.NewGuid().ToString(), userId = userId };
            purchases.Add(purchase);
            listener.onSuccess(new PayResult { productId = productId, cpOrderId = purchase.orderId });
        }

        public void QueryInventory(string userId, IQueryListener listener)
        {
            listener.onSuccess(purchases.FindAll(p => p.userId == userId));
        }

        public void ConsumePurchase(PurchaseInfo purchase, IConsumeListener listener)
        {
            Consumed(purchases.Remove(purchase), listener);
        }

        public void ConsumePurchase(string productId, string orderId, IConsumeListener listener)
        {
            Consumed(purchases.RemoveAll(p => p.productId == productId && p.orderId == orderId) > 0, listener);
        }

        void Consumed(bool found, IConsumeListener listener)
        {
            if (found)
            {
                listener.onSuccess();
            }
            else
            {
                listener.onFailure("Apptutti: no such purchase");
            }
        }
    }
}

namespace com.apptutti.sdk.extra
{
    public class ExtraAT
    {
        public static bool succeeds;

        public static void ext_method_one(AndroidJavaObject activity)
        {
            Debug.Log("ExtraAT: ext_method_one called from " + activity.className);
        }

        public static void ext_method_two(AndroidJavaObject activity, string key, AndroidJavaProxy listener)
        {
            Debug.Log("ExtraAT: ext_method_two called from " + activity.className + " with key " + key);
            if (succeeds)
            {
                listener.Invoke("onSuccess", new object[0]);
            }
            else
            {
                listener.Invoke("onFailure", new object[] { "ExtraAT: key " + key + " refused" });
            }
        }
    }
}
