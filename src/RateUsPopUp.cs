/*
 * A rate-the-app prompt with a rate button and a why button; CreateAlert instantiates it under the
 * root Canvas. Rating records the choice in UnlockManager and asks the SDK to open the rating
 * flow. The why button closes this prompt and opens a PopupLayer confirmation. A yes answer there
 * rates the app, and a no answer resets UnlockManager's level completion count. btnClickEnable
 * blocks repeat clicks while a choice is handled or the popup closes.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;


public class RateUsPopUp : MonoBehaviour
{
    public Image bg;
    public Image btnRateus;
    public Image btnWhy;
    public Image btnClose;
    public Image root;
    private bool btnClickEnable = true;

    protected void Start()
    {
        // The close button is hidden at start but still wired, so it works if it is shown later.
        btnClose.gameObject.SetActive(false);
        MyEventTriggerListener.Get(btnWhy.gameObject).OnClick += OnClickWhy;
        MyEventTriggerListener.Get(btnRateus.gameObject).OnClick += OnClickRateUs;
        MyEventTriggerListener.Get(btnClose.gameObject).OnClick += OnClickClose;
    }

    // When the Button appears, call this method back to achieve the zoom rule of the button
    protected void OnEnable()
    {
        btnRateus.transform.localScale = Vector3.one;
        btnRateus.transform.DOScale(new Vector3(1.1f, 1.1f, 1), 1).SetLoops(-1, LoopType.Yoyo);
    }

    // Called when the layer is disabled, stops the zoom of the button
    protected void OnDisable()
    {
        btnRateus.transform.DOKill();
        btnRateus.transform.localScale = Vector3.one;
    }

    public void OnClickClose(GameObject go, UnityEngine.EventSystems.PointerEventData eventData)
    {
        base.gameObject.GetComponent<UIEffect>().Disappear();
    }

    public void OnClickRateUs(GameObject go, UnityEngine.EventSystems.PointerEventData eventData)
    {
        if (!btnClickEnable)
        {
            return;
        }
        btnClickEnable = false;
        // When the component is disabled the rating is skipped, but the popup still closes.
        if (base.enabled)
        {
            UnlockManager.instance.SaveRateused();
            PluginManager.Instance.internalSDk.rateUs();
        }
        // The flag is restored here and then cleared again by Close, so it stays false while the
        // popup disappears.
        btnClickEnable = true;
        Close();
    }

    public void OnClickWhy(GameObject go, UnityEngine.EventSystems.PointerEventData eventData)
    {
        if (!btnClickEnable)
        {
            return;
        }
        btnClickEnable = false;
        // The confirmation is created and this prompt closes right away; the answer arrives later
        // through the lambda.
        PopupLayer confirmPop = ConfirmPopUpController.CreateAlert();
        confirmPop.UpdateTexte("Your suggestion and comments will be taken into consideration for our next app.");
        confirmPop.UpdateSize(new Vector2(500, 450));
        // A no answer resets the level completion count instead of recording a rating. The lambda
        // captures this prompt, so it sets btnClickEnable on it even after it has started to
        // disappear.
        confirmPop.OnCallBack += (bool yes) =>
        {
            Debug.Log("====================confirm=========");
            if (yes)
            {
                UnlockManager.instance.SaveRateused();
                PluginManager.Instance.internalSDk.rateUs();
            }
            else
            {
                UnlockManager.instance.ResetLvCompleteCount();
            }
            btnClickEnable = true;
        };
        Close();
    }

    //close
    private void Close()
    {
        btnClickEnable = false;
        AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_popup, 0.5f);
        base.gameObject.GetComponent<UIEffect>().Disappear();
    }

    //call
    public static RateUsPopUp CreateAlert()
    {
        // Each call loads the prefab again and creates a new instance, with no cache as in
        // MenuLayer. It needs a root-level Canvas and returns null if the prefab does not load.
        RectTransform Alert = Resources.Load<RectTransform>(AppConfigs.Product_Name + "/Prefab/RateusLayer");
        if (Alert)
        {
            RectTransform m_AlertLayer = (RectTransform)Instantiate(Alert);
            m_AlertLayer.SetParent(GameObject.Find("/Canvas").transform, false);
            m_AlertLayer.localScale = Vector3.one;
            m_AlertLayer.localPosition = Vector3.zero;
            return m_AlertLayer.GetComponent<RateUsPopUp>();
        }
        return null;
    }
}
