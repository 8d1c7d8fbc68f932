/*
 * A compact shop popup offering the unlock-all pack, either the food or the decoration pack, a
 * link to the full shop, and a free unlock by rewarded video. All six buttons share
 * OnClickCallback, which branches on the integer tag of each button's BaseObject component.
 * Purchases go to the inherited ShopPopUpController handlers with their default isAutoClose of
 * true. A finished video, or any video click in the editor, invokes unlockAction(true); a skipped
 * ad does not, but the popup is destroyed either way.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class MiniShopLayer : ShopPopUpController
{
    /// <summary>
    /// Static, so it is shared by all instances; any accepted click clears it, and nothing shown
    /// here sets it true.
    /// </summary>
    public static bool isOpen = false;

    public GameObject m_fullPack;
    public GameObject m_decPack;
    public GameObject m_foodPack;
    public GameObject m_shopPack;
    public GameObject m_getFreePack;
    public GameObject m_close;
    public bool m_isDec;
    public bool m_btnEnable = true;
    /// <summary>
    /// Subscribers receive true when a free unlock is granted; purchases do not raise it.
    /// </summary>
    public event Action<bool> unlockAction;


    protected override void Start()
    {
        // base.Start runs ShopPopUpController.Start, which in turn calls onOpen.
        base.Start();

        MyEventTriggerListener.Get(m_fullPack).OnClick += OnClickCallback;
        MyEventTriggerListener.Get(m_decPack).OnClick += OnClickCallback;
        MyEventTriggerListener.Get(m_foodPack).OnClick += OnClickCallback;
        MyEventTriggerListener.Get(m_shopPack).OnClick += OnClickCallback;
        MyEventTriggerListener.Get(m_getFreePack).OnClick += OnClickCallback;
        MyEventTriggerListener.Get(m_close).OnClick += OnClickCallback;

        // m_isDec is read here, so IsDec must be set before Start runs, for example right after
        // instantiation, to choose which pack is hidden.
        if (m_isDec)
        {
            m_foodPack.SetActive(false);
        }
        else
        {
            m_decPack.SetActive(false);
        }
        // Pulses the free button between scale 1 and 1.1 each second, looping until DOKill on the
        // video path.
        m_getFreePack.transform.DOScale(Vector3.one * 1.1f, 1).SetLoops(-1, LoopType.Yoyo);

    }

    void Update()
    {

    }

    public bool IsDec
    {
        get
        {
            return m_isDec;
        }

        set
        {
            m_isDec = value;
            Debug.Log("============m_isDec======" + m_isDec);
        }
    }

    private void OnClickCallback(GameObject go, UnityEngine.EventSystems.PointerEventData eventData)
    {
        Debug.Log("============OnClickCallback======");
        if (!m_btnEnable)
        {
            return;
        }
        // Tags here are 0 buy all, 1 food, 2 decoration, 3 open full shop, 4 watch video and 5
        // close; any other value only clears isOpen.
        int tag = go.GetComponent<BaseObject>().tag;
        Debug.Log("============tag======" + tag);

        isOpen = false;

        if (tag == 5)
        {
            // Disabling further clicks before closing means a second tap during the close effect
            // is ignored.
            m_btnEnable = false;
            OnClickClose();
        }
        else if (tag == 4)
        {
            m_getFreePack.transform.DOKill();
            OnClikWatchVideo();
        }
        else if (tag == 3)
        {
            GameObject shopLayer = GameObject.Instantiate(Resources.Load(AppConfigs.Product_Name + "/Prefab/ShopLayer")) as GameObject;
            // The full shop opens under the same parent as this popup, and this popup stays open.
            shopLayer.transform.SetParent(this.transform.parent, false);
        }
        else if (tag == 0)
        {
            OnClickShopBuyAll();
        }
        else if (tag == 1)
        {
            OnClickShopBuyFood();
        }
        else if (tag == 2)
        {
            OnClickShopBuyDecoration();
        }
    }

    private void OnClikWatchVideo()
    {
        // In the editor the reward is granted at once with no ad, and the popup is destroyed.
        if (Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsEditor)
        {
            AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_Unlock, 1, 0.1f, true);
            if (unlockAction != null)
            {
                unlockAction(true);
            }
            Destroy(this.gameObject);
            return;
        }

        if (!PluginManager.netAvailable)
        {
            PluginManager.Instance.internalSDk.popAlertDialog(AppConfigs.Net_NotAvailable);
            // Without a network an alert is shown and onOpen is called again, leaving the popup
            // up; the free button's pulse was already stopped.
            onOpen();
            return;
        }
        RectTransform Alert = Resources.Load<RectTransform>(AppConfigs.Product_Name + "/Prefab/RewardAds");
        // If the RewardAds prefab does not load, nothing happens and no reward is given.
        if (Alert)
        {
            Transform m_AlertLayer = (RectTransform)Instantiate(Alert);
            RewardAds btnAds = m_AlertLayer.GetComponent<RewardAds>();
            btnAds.OnReward += this.OnReward;
            m_AlertLayer.SetParent(GameObject.Find("/Canvas").transform, false);
        }
    }

    private void OnReward(string itemName, int amount, bool isSkipped)
    {
        AudioManager.Instance.bgMusicVolume = 1;
        AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_Unlock, 1, 0.1f, true);
        // Music volume and the unlock sound are reset for both completed and skipped ads; only a
        // completed ad raises unlockAction.
        if (!isSkipped && unlockAction != null)
        {
            unlockAction(true);
        }
        Destroy(this.gameObject);
    }

}
