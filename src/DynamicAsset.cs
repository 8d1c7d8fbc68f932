using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Loads the sprite of its SpriteRenderer from a Resources path ("….png") when url is set, also on
/// an inactive object, or at Start from a url set in the scene. Only the sprite changes; colour and
/// alpha stay. onLoaded is raised after each load; the eat steps' InitCount hangs on it in the scene.
/// </summary>
public class DynamicAsset : MonoBehaviour
{
    public UnityEvent<GameObject> onLoaded = new UnityEvent<GameObject>();

    [SerializeField]
    string m_url;

    bool m_isLoaded;

    public string url
    {
        get { return m_url; }
        set
        {
            m_url = value;
            Load();
        }
    }

    void Start()
    {
        // A url that code set before this point has loaded already.
        if (!m_isLoaded && !string.IsNullOrEmpty(m_url))
        {
            Load();
        }
    }

    void Load()
    {
        m_isLoaded = true;
        SpriteRenderer sr = GetComponent<SpriteRenderer>();
        if (string.IsNullOrEmpty(m_url))
        {
            sr.sprite = null;
            return;
        }
        string path = m_url.EndsWith(".png") ? m_url.Substring(0, m_url.Length - 4) : m_url;
        sr.sprite = Resources.Load<Sprite>(path);
        onLoaded.Invoke(gameObject);
    }
}
