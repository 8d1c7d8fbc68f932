// Stand-in for the Particle2DSystem 2D particle emitter: keeps its settings, plays for its duration, draws nothing.
using UnityEngine;

public class Particle2DSystem : MonoBehaviour
{
    [System.Serializable]
    public class ConfigValues
    {
        public Texture texture;
        public Sprite sprite;
        public float defaultDuration;
    }

    public ConfigValues configValues = new ConfigValues();
    public string sortingLayerName = "Default";
    public int sortingOrder;
    public bool autoRemove;
    public Color color = Color.white;

    private bool m_isPlaying;
    private float m_time;

    public bool isPlaying
    {
        get { return m_isPlaying; }
    }

    /// <summary>Starts (or restarts) a run of configValues.defaultDuration seconds (1 s when unset).</summary>
    public void Play()
    {
        m_time = 0f;
        m_isPlaying = true;
    }

    public void Stop(bool clear = false)
    {
        m_isPlaying = false;
    }

    public void ResetParticle()
    {
        m_time = 0f;
        m_isPlaying = false;
    }

    private void Update()
    {
        if (!m_isPlaying)
        {
            return;
        }
        m_time += Time.deltaTime;
        if (m_time >= (configValues.defaultDuration > 0f ? configValues.defaultDuration : 1f))
        {
            m_isPlaying = false;
            if (autoRemove)
            {
                Destroy(gameObject);
            }
        }
    }
}
