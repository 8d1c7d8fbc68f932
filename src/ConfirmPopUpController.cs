using UnityEngine;

/// <summary>
/// Opens the yes/no PopupLayer under /Canvas with a text body.
/// </summary>
public static class ConfirmPopUpController
{
    public static PopupLayer CreateAlert()
    {
        RectTransform alert = Resources.Load<RectTransform>(AppConfigs.Product_Name + "/Prefab/PopupLayer");
        if (alert)
        {
            RectTransform layer = Object.Instantiate(alert);
            layer.SetParent(GameObject.Find("/Canvas").transform, false);
            layer.localScale = Vector3.one;
            layer.localPosition = Vector3.zero;
            PopupLayer popup = layer.GetComponent<PopupLayer>();
            // Start picks the body from isPicInfo; the callers set a text.
            popup.isPicInfo = false;
            return popup;
        }
        return null;
    }
}
