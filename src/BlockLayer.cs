using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A full-screen input blocker over the UI while an ad or a purchase runs.
/// </summary>
public static class BlockLayer
{
    private static GameObject m_layer;

    public static void Show()
    {
        if (m_layer != null)
        {
            return;
        }
        m_layer = new GameObject("BlockLayer");
        RectTransform rect = m_layer.AddComponent<RectTransform>();
        GameObject canvas = GameObject.Find("/Canvas");
        if (canvas != null)
        {
            rect.SetParent(canvas.transform, false);
        }
        else
        {
            m_layer.AddComponent<Canvas>();
        }
        rect.anchorMin = Vector2.zero;
        rect.anchorMax = Vector2.one;
        rect.sizeDelta = Vector2.zero;
        rect.SetAsLastSibling();
        // A clear image that catches every touch.
        m_layer.AddComponent<Image>().color = new Color(0, 0, 0, 0);
    }

    public static void Remove(float delay)
    {
        if (m_layer == null)
        {
            return;
        }
        Object.Destroy(m_layer, delay);
        m_layer = null;
    }
}
