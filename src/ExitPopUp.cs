/*
 * Shows the leave-the-game confirmation, built like the home one: CreateAlert places the Resources
 * prefab under /Canvas, or returns null if the prefab is not found, and Start plays the popup
 * sound and wires both buttons. No click gate is kept here, so each tap plays the click sound and
 * acts again.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// "Leave the game?" confirmation: Yes quits the application, No closes the popup.
/// </summary>
public class ExitPopUp : MonoBehaviour
{
    public Image btnYES;
    public Image btnNo;

    protected void Start()
    {
        AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_popup, 0.5f);
        MyEventTriggerListener.Get(btnYES.gameObject).OnClick += OnClickYES;
        MyEventTriggerListener.Get(btnNo.gameObject).OnClick += OnClickNO;
    }

    public void OnClickYES(GameObject go, UnityEngine.EventSystems.PointerEventData eventData)
    {
        AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_click_button, 1, 0, true);
        // Application.Quit closes the player in a build, but the editor ignores it, so there only
        // the click sound is heard.
        Application.Quit();
    }

    public void OnClickNO(GameObject go, UnityEngine.EventSystems.PointerEventData eventData)
    {
        AudioManager.Instance.PlaySoundEffect(SoundConfig.Sound_click_button, 1, 0, true);
        base.gameObject.GetComponent<UIEffect>().Disappear();
    }

    public static ExitPopUp CreateAlert()
    {
        RectTransform alert = Resources.Load<RectTransform>(AppConfigs.Product_Name + "/Prefab/ExitPopUp");
        if (alert)
        {
            RectTransform layer = Instantiate(alert);
            layer.SetParent(GameObject.Find("/Canvas").transform, false);
            layer.localScale = Vector3.one;
            layer.localPosition = Vector3.zero;
            return layer.GetComponent<ExitPopUp>();
        }
        return null;
    }
}
