/*
 * A yes/no confirmation popup that shows either a picture or a text message, chosen by isPicInfo
 * when Start runs. Callers set the text and size, subscribe to OnCallBack, and receive true for
 * YES or false for NO. After the first answer the popup plays its closing sound and disappears
 * through UIEffect, ignoring further clicks.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class PopupLayer : MonoBehaviour
{
    public RectTransform bg;
    public RectTransform root;

    public Text txtInfo;
    public Image picInfo;

    public Image btnYES;
    public Image btnNo;

    /// <summary>
    /// Read only in Start, so it must be set before the first frame; with the default true, text
    /// set through UpdateTexte stays hidden.
    /// </summary>
    public bool isPicInfo = true;
    private bool btnClickEnable = true;

    public event System.Action<bool> OnCallBack;
    private void Start()
    {
        AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_popup, 0.5f);
        // Sends event_popup to Messenger listeners each time a popup starts.
        Messenger.DispatchEvent("event_popup");
        MyEventTriggerListener.Get(btnYES.gameObject).OnClick += OnClickYES;
        MyEventTriggerListener.Get(btnNo.gameObject).OnClick += OnClickNO;

        if (isPicInfo)
        {
            picInfo.gameObject.SetActive(true);
            txtInfo.gameObject.SetActive(false);
        }
        else
        {
            picInfo.gameObject.SetActive(false);
            txtInfo.gameObject.SetActive(true);
        }
    }

    void Update()
    {

    }

    // When the Button appears, call this method back to achieve the zoom rule of the button
    protected void OnEnable()
    {
        btnYES.transform.localScale = Vector3.one;
        btnYES.transform.DOScale(new Vector3(1.1f, 1.1f, 1), 1).SetLoops(-1, LoopType.Yoyo);
    }

    // Called when the layer is disabled, stops the zoom of the button
    protected void OnDisable()
    {
        btnYES.transform.DOKill();
        btnYES.transform.localScale = Vector3.one;
    }
    public void UpdateTexte(string info)
    {
        // Null or empty info leaves the previous text in place.
        if (!string.IsNullOrEmpty(info))
        {
            txtInfo.text = info;

        }
    }

    public void UpdateSize(Vector2 size)
    {
        bg.sizeDelta = size;
        // The text box is 80% of the background: a size of 500 by 450 gives a 400 by 360 text
        // area.
        txtInfo.rectTransform.sizeDelta = size * 0.8f;
    }

    public void OnClickYES(GameObject go, UnityEngine.EventSystems.PointerEventData eventData)
    {
        // While the component is disabled or closing, a click neither calls back nor closes.
        if (base.enabled && btnClickEnable)
        {
            AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_click_button, 1, 0, true);
            if (OnCallBack != null)
            {
                // The callback runs before Close, so subscribers get the answer while the popup is
                // still active.
                OnCallBack(true);
            }
            Close();
        }
    }

    public void OnClickNO(GameObject go, UnityEngine.EventSystems.PointerEventData eventData)
    {
        if (base.enabled && btnClickEnable)
        {
            AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_click_button, 1, 0, true);
            if (OnCallBack != null)
            {
                OnCallBack(false);
            }
            Close();
        }
    }

    //close
    private void Close()
    {
        // Clearing btnClickEnable before Disappear makes both buttons ignore clicks for the rest
        // of the closing effect.
        btnClickEnable = false;
        AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_popup, 0.5f);
        base.gameObject.GetComponent<UIEffect>().Disappear();
    }
}
