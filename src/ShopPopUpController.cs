/*
 * Shared base for the shop popups, built on PurchaseController. It calls onOpen on Start and
 * checks UnlockManager before starting any purchase, so an owned package shows an alert instead.
 * Closing runs onClose followed by the UIEffect disappear animation.
 */
using UnityEngine;

public class ShopPopUpController : PurchaseController
{
    private bool m_clickEnable = true;
    protected override void Start()
    {
        base.Start();
        onOpen();
    }

    private void OnDestroy()
    {
    }

    /// <summary>
    /// Creates a full shop under the given parent, keeping the prefab's local layout values.
    /// </summary>
    public static void ShowShop(Transform parent)
    {
        GameObject shopLayer = GameObject.Instantiate(Resources.Load(AppConfigs.Product_Name + "/Prefab/ShopLayer")) as GameObject;
        shopLayer.transform.SetParent(parent, false);
    }

    public void OnClickShopBuyDecoration(bool isAutoClose=true)
    {
        // Owning unlock all counts as owning this package, so either flag blocks the purchase.
        if (UnlockManager.instance.isAllUnlocked || UnlockManager.instance.isDecorationUnlocked)
        {
            PluginManager.Instance.internalSDk.popAlertDialog("You have already purchased this package!");
            return;
        }
        BuyDecoration(isAutoClose);
    }

    public void OnClickShopBuyFood(bool isAutoClose = true)
    {
        if (UnlockManager.instance.isAllUnlocked || UnlockManager.instance.isFoodUnlocked)
        {
            PluginManager.Instance.internalSDk.popAlertDialog("You have already purchased this package!");
            return;
        }
        BuyFoods(isAutoClose);
    }

    public void OnClickShopBuyAds(bool isAutoClose = true)
    {
        if (UnlockManager.instance.isAllUnlocked || UnlockManager.instance.isAdsUnlocked)
        {
            PluginManager.Instance.internalSDk.popAlertDialog("You have already purchased this package!");
            return;
        }
        BuyAds(isAutoClose);
    }

    public void OnClickShopBuyAll(bool isAutoClose = true)
    {
        if (UnlockManager.instance.isAllUnlocked)
        {
            PluginManager.Instance.internalSDk.popAlertDialog("You have already purchased this package!");
            return;
        }
        // Buying everything is refused when each of the three separate packages is already owned,
        // even if isAllUnlocked is false.
        if (UnlockManager.instance.isAdsUnlocked && UnlockManager.instance.isFoodUnlocked && UnlockManager.instance.isDecorationUnlocked)
        {
            PluginManager.Instance.internalSDk.popAlertDialog("You have already purchased the other four packages!");
            return;
        }
        BuyAll(isAutoClose);
    }

    public void OnClickShopRestore()
    {
        Restore();
    }
    protected override void OnClickClose()
    {
        // base.OnClickClose runs first; the close itself happens only while m_clickEnable is true.
        base.OnClickClose();
        if (m_clickEnable)
        {
            doClose();
        }
    }

    private void doClose()
    {
        // onClose runs before the disappear effect starts.
        onClose();
        Debug.Log("====on shop do Close  ");
        base.gameObject.GetComponent<UIEffect>().Disappear();
    }
}
