/*
 * Builds and runs the back-to-home confirmation. CreateAlert instantiates the prefab from
 * Resources under /Canvas and returns its ExitHomePopUp, or null when the prefab is not found.
 * Start plays the popup sound and hooks both buttons through MyEventTriggerListener. Both handlers
 * share one click gate, so only the first tap on either button acts: Yes changes to the home
 * scene, and No runs the popup's UIEffect disappear.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// "Back to the home screen?" confirmation in a module: Yes loads the home scene (with an ad), No
/// closes the popup.
/// </summary>
public class ExitHomePopUp : MonoBehaviour
{
    public Image btnYES;
    public Image btnNo;
    /// <summary>
    /// The first tap on either button clears this, and nothing in this class sets it back. Further
    /// taps therefore cannot start a second scene change or a second close.
    /// </summary>
    private bool m_btnClickEnable = true;

    protected void Start()
    {
        AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_popup, 0.5f);
        MyEventTriggerListener.Get(btnYES.gameObject).OnClick += OnClickYES;
        MyEventTriggerListener.Get(btnNo.gameObject).OnClick += OnClickNO;
    }

    public void OnClickYES(GameObject go, UnityEngine.EventSystems.PointerEventData eventData)
    {
        if (!m_btnClickEnable)
        {
            return;
        }
        m_btnClickEnable = false;
        AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_click_button, 1, 0, true);
        MySceneManager.Instance.ReplaceScene(MySceneManager.HomeScene, 0, true);
    }

    public void OnClickNO(GameObject go, UnityEngine.EventSystems.PointerEventData eventData)
    {
        if (!m_btnClickEnable)
        {
            return;
        }
        m_btnClickEnable = false;
        AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_click_button, 1, 0, true);
        base.gameObject.GetComponent<UIEffect>().Disappear();
    }

    public static ExitHomePopUp CreateAlert()
    {
        RectTransform alert = Resources.Load<RectTransform>(AppConfigs.Product_Name + "/Prefab/ExitHomePopUp");
        if (alert)
        {
            RectTransform layer = Instantiate(alert);
            layer.SetParent(GameObject.Find("/Canvas").transform, false);
            layer.localScale = Vector3.one;
            layer.localPosition = Vector3.zero;
            return layer.GetComponent<ExitHomePopUp>();
        }
        return null;
    }
}
