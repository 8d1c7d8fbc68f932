/*
 * The base for store popups. Each Buy method starts a store purchase through PluginManager, and in
 * the Unity editor it simulates success by passing the product id to OnRestoreQuerySuccess. While
 * enabled, the controller handles PluginManager's purchase, restore and busy events. Every granted
 * product id goes through CheckIapId, which records the unlock in UnlockManager and broadcasts the
 * Messenger event that enabled LockIcons act on. Subclasses such as UnlockByVideo override
 * OnClickClose to actually close.
 */
using System.Collections.Generic;

using UnityEngine;

public class PurchaseController : SoundView
{
    /// <summary>
    /// MiniStore popups close themselves after a successful purchase; Store popups stay open.
    /// </summary>
    public enum StoreType
    {
        Store,
        MiniStore
    }
    public StoreType storeType;

    public void BuyDecoration(bool isAutoClose = true)
    {
		// In the editor no store is contacted, and the "restored" alert appears because the id
		// goes through the restore handler; isAutoClose then closes the popup.
		if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor)
        {
            var iapids = new string[] { AppConfigs.Iapid_decoration };
            OnRestoreQuerySuccess(iapids);
            if(isAutoClose)
                OnClickClose();
            return;
        }

        // The network is checked before calling the store, so offline users get an alert instead
        // of a failed request.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            PluginManager.Instance.internalSDk.popAlertDialog("Please connect to internet and try again!");
            return;
        }

        // The result arrives later through OnPurchaseSuccessEvent. The handler is only subscribed
        // while this component is enabled, so a popup disabled before then does not see it.
        PluginManager.Instance.PurchaseById(AppConfigs.Iapid_decoration, SkuType.INAPP);
    }

    public void BuyAds(bool isAutoClose = true)
    {
        if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor)
        {
            var iapids = new string[] { AppConfigs.Iapid_ads };
            OnRestoreQuerySuccess(iapids);
            if (isAutoClose)
                OnClickClose();
            return;
        }

        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            PluginManager.Instance.internalSDk.popAlertDialog("Please connect to internet and try again!");
            return;
        }

        PluginManager.Instance.PurchaseById(AppConfigs.Iapid_ads, SkuType.INAPP);
    }

    public void BuyFoods(bool isAutoClose = true)
    {
		if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor)
		{
            var iapids = new string[] { AppConfigs.Iapid_food };
            OnRestoreQuerySuccess(iapids);
            if (isAutoClose)
                OnClickClose();
			return;
		}

		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			PluginManager.Instance.internalSDk.popAlertDialog("Please connect to internet and try again!");
			return;
		}

        PluginManager.Instance.PurchaseById(AppConfigs.Iapid_food, SkuType.INAPP);
    }

    public void BuyAll(bool isAutoClose = true)
    {
		if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor)
        {
            var iapids = new string[] { AppConfigs.Iapid_unlockall };
            OnRestoreQuerySuccess(iapids);
            if (isAutoClose)
                OnClickClose();
			return;
		}

		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			PluginManager.Instance.internalSDk.popAlertDialog("Please connect to internet and try again!");
			return;
		}

		PluginManager.Instance.PurchaseById(AppConfigs.Iapid_unlockall, SkuType.INAPP);
    }

    /// <summary>
    /// Restored ids come back through OnRestoreQuerySuccessEvent.
    /// </summary>
    public void Restore()
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            PluginManager.Instance.internalSDk.popAlertDialog("Please connect to internet and try again!");
            return;
        }
        PluginManager.Instance.RestoreAllPurchases();
    }

	/// <summary>
	/// These subscriptions pair one-to-one with the removals in OnDisable.
	/// </summary>
	private void OnEnable()
	{
		PluginManager.Instance.OnPurchaseSuccessEvent += OnPurchaseSuccess;
		PluginManager.Instance.OnRestoreQuerySuccessEvent += OnRestoreQuerySuccess;
		PluginManager.Instance.OnRestoreSuccessEvent += OnRestoreSuccess;
		PluginManager.Instance.OnStartIapEvent += OnProductRequestBegin;
		PluginManager.Instance.OnEndIapEvent += OnProductRequestEnd;
	}

	private void OnDisable()
	{
		PluginManager.Instance.OnPurchaseSuccessEvent -= OnPurchaseSuccess;
		PluginManager.Instance.OnRestoreQuerySuccessEvent -= OnRestoreQuerySuccess;
		PluginManager.Instance.OnRestoreSuccessEvent -= OnRestoreSuccess;
		PluginManager.Instance.OnStartIapEvent -= OnProductRequestBegin;
		PluginManager.Instance.OnEndIapEvent -= OnProductRequestEnd;
	
	}

	/// <summary>
	/// The content is unlocked before the thank-you alert, and a MiniStore popup closes before the
	/// sound plays.
	/// </summary>
	void OnPurchaseSuccess(string iapId)
	{
        CheckIapId(iapId);
		PluginManager.Instance.internalSDk.popAlertDialog("Thank you for your purchase.");
		if(storeType == StoreType.MiniStore)
		{
            OnClickClose();
		}
        AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_Unlock, 1f, 0.2f, true);
		
	}

	void OnPurchaseFailed(string iapId)
	{
		if(Application.internetReachability == NetworkReachability.NotReachable)
		{
			PluginManager.Instance.internalSDk.popAlertDialog("Please connect to internet and try again!");
		}
		else
		{
			PluginManager.Instance.internalSDk.popAlertDialog("Purchase failed.");
		}
        
	}

	void OnPurchaseCancelled(string iapId)
	{
        PluginManager.Instance.internalSDk.popAlertDialog("Your purchase was canceled. No purchase was made and your account was not charged.");
	}

	void OnRestoreFailed(string iapId)
	{
        PluginManager.Instance.internalSDk.popAlertDialog("We have detected a problem restoring your purchases. No purchases were restored. Please check your device settings and storage and try again later..");
	}

	/// <summary>
	/// A null or empty array shows the "no purchase record" alert. For an array of the decoration
	/// and food ids, both are unlocked, followed by a single "restored" alert.
	/// </summary>
	void OnRestoreQuerySuccess(string[] iapIds)
	{
     Debug.LogError("======OnRestoreQuerySuccess==="+ iapIds);
		if(iapIds != null && iapIds.Length > 0)
        {
            for (int i = 0; i < iapIds.Length; i++)
            {
                var iapId = iapIds[i];
                CheckIapId(iapId);
            }
			PluginManager.Instance.internalSDk.popAlertDialog("Your content has been restored!");
        }
        else
        {
			PluginManager.Instance.internalSDk.popAlertDialog("No purchase record has been found.");
        }
	}

	void OnRestoreSuccess(string iapId)
	{

	}

	void OnRestoreCancelled(string iapId)
	{
        PluginManager.Instance.internalSDk.popAlertDialog("Sorry, restore transaction failed !");
	}

	void OnNoRestore()
	{
        PluginManager.Instance.internalSDk.popAlertDialog("Sorry! It looks like you haven't purchased anything yet.");
	}

    /// <summary>
    /// The blocking layer covers the screen while a store request is running; the end handler
    /// passes 2f to its removal.
    /// </summary>
    void OnProductRequestBegin()
    {
        BlockLayer.Show();
    }

    void OnProductRequestEnd()
    {
        BlockLayer.Remove(2f);
    }

    void OnProductsNotReady()
    {
        PluginManager.Instance.internalSDk.popAlertDialog("Purchase not ready.");
    }

    /// <summary>
    /// Unknown ids are ignored. The decoration and food events carry 1 and 2, which LockIcon
    /// compares with its unlockContent, and the "all" event's 0 is ignored by LockIcon.UnlockAll.
    /// </summary>
    void CheckIapId(string iapId)
    {
		Debug.Log("======CheckIapId===" + iapId);
		
		if (iapId == AppConfigs.Iapid_decoration)
        {
            UnlockManager.instance.setDecorationUnlocked(true);
            
            Messenger.DispatchEvent<int>("event_unlock_decoration", 1);
        }
        else if (iapId == AppConfigs.Iapid_food)
        {
			UnlockManager.instance.setFoodUnlocked(true);
            Messenger.DispatchEvent<int>("event_unlock_food", 2);
        }
        else if (iapId == AppConfigs.Iapid_unlockall)
        {
			// Unlock-all also sets the ad-removed flag, but it records its unlock through
			// setAllUnlocked rather than setAdsUnlocked.
			PluginManager.Instance.IsAdRemovedByIAP = true;
            UnlockManager.instance.setAllUnlocked(true);
			Messenger.DispatchEvent<int>("event_unlock_all", 0);
        }
        else if (iapId == AppConfigs.Iapid_ads)
        {
            PluginManager.Instance.IsAdRemovedByIAP = true;
            UnlockManager.instance.setAdsUnlocked(true);
            // LockIcon does not subscribe to this event.
            Messenger.DispatchEvent<int>("event_unlock_ads", 0);
        }

    }

    /// <summary>
    /// Does nothing here; subclasses override it to close their popup.
    /// </summary>
    protected virtual void OnClickClose()
    {

    }
}
