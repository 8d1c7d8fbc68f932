using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Loads the sprite of its SpriteRenderer from a Resources path ("….png") when url is set, also on
/// an inactive object. Only the sprite changes; colour and alpha stay. onLoaded is raised after
/// each load; the eat steps' InitCount hangs on it in the scene.
/// </summary>
public class DynamicAsset : MonoBehaviour
{
    public UnityEvent<GameObject> onLoaded = new UnityEvent<GameObject>();

    string m_url;

    public string url
    {
        get { return m_url; }
        set
        {
            m_url = value;
            SpriteRenderer sr = GetComponent<SpriteRenderer>();
            if (string.IsNullOrEmpty(value))
            {
                sr.sprite = null;
                return;
            }
            string path = value.EndsWith(".png") ? value.Substring(0, value.Length - 4) : value;
            sr.sprite = Resources.Load<Sprite>(path);
            onLoaded.Invoke(gameObject);
        }
    }
}
