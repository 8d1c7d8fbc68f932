// Stand-in for the ad and in-app-purchase SDK: no ad is ever shown, every purchase ends unpaid and a
// restore finds nothing. Only the test-only calls below make a purchase succeed or an ad show.
using System;
using System.Collections;
using UnityEngine;

public class PluginManager : MonoBehaviour
{
    public class AdsPlugin
    {
        /// <summary>
        /// Test-only: ShowAd reports an ad shown.
        /// </summary>
        public bool adShown;

        /// <summary>
        /// True if an ad was shown; the stand-in has none to show.
        /// </summary>
        public bool ShowAd(int adType)
        {
            if (adShown)
            {
                return true;
            }
            Debug.Log("PluginManager: no ad to show (" + adType + ")");
            return false;
        }
    }

    public class InternalSDK
    {
        public void popAlertDialog(string message)
        {
            Debug.Log("Alert: " + message);
        }

        public void rateUs()
        {
            Debug.Log("Store review requested");
        }
    }

    private const string AdRemovedKey = "PluginManager.IsAdRemovedByIAP";

    private static PluginManager m_instance;

    public static PluginManager Instance
    {
        get
        {
            if (m_instance == null)
            {
                GameObject obj = new GameObject("[PluginManager]");
                DontDestroyOnLoad(obj);
                m_instance = obj.AddComponent<PluginManager>();
            }
            return m_instance;
        }
    }

    static PluginManager()
    {
        Host.Resetting += () => m_instance = null;
    }

    public static bool netAvailable
    {
        get { return Application.internetReachability != NetworkReachability.NotReachable; }
    }

    public AdsPlugin adsPlugin = new AdsPlugin();
    public InternalSDK internalSDk = new InternalSDK();
    public bool isIap;
    public int showBannerSceneIdx = 1;
    public Action OnInterstitialRewardAction;

    public event Action<AdType> OnAdsShowHandler;
    public event Action<AdType> OnAdsWillRemoveHandler;
    public event Action<AdType> OnAdsRemoveHandler;
    public event Action<string> OnPurchaseSuccessEvent;
    public event Action<string[]> OnRestoreQuerySuccessEvent;
    public event Action<string> OnRestoreSuccessEvent;
    public event Action OnStartIapEvent;
    public event Action OnEndIapEvent;

    public bool IsAdRemovedByIAP
    {
        get { return PlayerPrefs.GetInt(AdRemovedKey, 0) == 1; }
        set
        {
            PlayerPrefs.SetInt(AdRemovedKey, value ? 1 : 0);
            PlayerPrefs.Save();
        }
    }

    public bool CheckScreenAdIsShowed()
    {
        return false;
    }

    /// <summary>
    /// Calls back on the next frame with netAvailable.
    /// </summary>
    public void AddNetworkCheckCallBack(Action<bool> callback)
    {
        StartCoroutine(NetworkCheck(callback));
    }

    private IEnumerator NetworkCheck(Action<bool> callback)
    {
        yield return null;
        callback(netAvailable);
    }

    /// <summary>
    /// The request starts and ends without a purchase.
    /// </summary>
    public void PurchaseById(string iapId, SkuType type)
    {
        Debug.Log("PluginManager: purchase " + iapId + " not completed");
        if (OnStartIapEvent != null)
        {
            OnStartIapEvent();
        }
        if (OnEndIapEvent != null)
        {
            OnEndIapEvent();
        }
    }

    /// <summary>
    /// The query finds no purchase.
    /// </summary>
    public void RestoreAllPurchases()
    {
        if (OnStartIapEvent != null)
        {
            OnStartIapEvent();
        }
        if (OnRestoreQuerySuccessEvent != null)
        {
            OnRestoreQuerySuccessEvent(new string[0]);
        }
        if (OnEndIapEvent != null)
        {
            OnEndIapEvent();
        }
    }

    /// <summary>
    /// Received through SendMessage: the shown ad is closed.
    /// </summary>
    private void OnAdsCollapsed(string json)
    {
        if (OnInterstitialRewardAction != null)
        {
            OnInterstitialRewardAction();
        }
        if (OnAdsWillRemoveHandler != null)
        {
            OnAdsWillRemoveHandler(AdType.INTERSTITIAL);
        }
        if (OnAdsRemoveHandler != null)
        {
            OnAdsRemoveHandler(AdType.INTERSTITIAL);
        }
    }

    /// <summary>
    /// Test-only: the store confirms a purchase of iapId.
    /// </summary>
    public void CompletePurchase(string iapId)
    {
        if (OnPurchaseSuccessEvent != null)
        {
            OnPurchaseSuccessEvent(iapId);
        }
    }

    /// <summary>
    /// Test-only: the SDK reports an ad of this kind on screen.
    /// </summary>
    public void RaiseAdShown(AdType type)
    {
        if (OnAdsShowHandler != null)
        {
            OnAdsShowHandler(type);
        }
    }
}
