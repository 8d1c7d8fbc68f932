/*
 * The full shop screen, with six buttons for unlock all, decorations, food, no ads, restore and
 * close. Each click is routed through OnClickCallback by the button's BaseObject tag to
 * ShopPopUpController's guarded purchase and restore handlers.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ShopLayer : ShopPopUpController
{
    public GameObject m_fullPack;
    public GameObject m_decPack;
    public GameObject m_foodPack;
    public GameObject m_adsPack;
    public GameObject m_restorePack;
    public GameObject m_close;
    public bool m_btnEnable = true;

    /// <summary>
    /// This override does not call base.Start, so ShopPopUpController's onOpen call and the base
    /// PurchaseController Start are not run from here.
    /// </summary>
    protected override void Start()
    {

        MyEventTriggerListener.Get(m_fullPack).OnClick += OnClickCallback;
        MyEventTriggerListener.Get(m_decPack).OnClick += OnClickCallback;
        MyEventTriggerListener.Get(m_foodPack).OnClick += OnClickCallback;
        MyEventTriggerListener.Get(m_adsPack).OnClick += OnClickCallback;
        MyEventTriggerListener.Get(m_restorePack).OnClick += OnClickCallback;
        MyEventTriggerListener.Get(m_close).OnClick += OnClickCallback;

        // Pulses the unlock-all button between scale 1 and 1.05 each second, looping indefinitely.
        m_fullPack.transform.DOScale(Vector3.one * 1.05f, 1).SetLoops(-1, LoopType.Yoyo);

    }

    void Update()
    {

    }

    private void OnClickCallback(GameObject go, UnityEngine.EventSystems.PointerEventData eventData)
    {
        if (!m_btnEnable)
        {
            return;
        }
        // Tags here differ from MiniShopLayer: 0 buy all, 1 food, 2 decoration, 3 no ads, 4
        // restore and 5 close. Each buy call passes false for isAutoClose, unlike the mini shop's
        // defaults.
        int tag = go.GetComponent<BaseObject>().tag;
        Debug.Log("====on shop button click  " + tag);

        if (tag == 5)
        {
            m_btnEnable = false;
            OnClickClose();
        }
        else if (tag == 4)
        {
            OnClickShopRestore();
        }
        else if (tag == 0)
        {
            OnClickShopBuyAll(false);
        }
        else if (tag == 1)
        {
            OnClickShopBuyFood(false);
        }
        else if (tag == 2)
        {
            OnClickShopBuyDecoration(false);
        }
        else if (tag == 3)
        {
            OnClickShopBuyAds(false);
        }
    }
}
