using UnityEngine;

/// <summary>
/// An opening-step ingredient: from center + (radius, 0) it circles center at angleVelocity
/// (rad/s) until it has swept angle (rad), then stops.
/// </summary>
public class EnterRotation : MonoBehaviour
{
    float m_angle;
    float m_angleVelocity;
    Vector3 m_center;
    float m_radius;
    float m_swept;
    bool m_isPlaying;

    public void Init(float angle, float angleVelocity, Vector3 center, float radius)
    {
        m_angle = angle;
        m_angleVelocity = angleVelocity;
        m_center = center;
        m_radius = radius;
    }

    public void Play()
    {
        m_swept = 0;
        m_isPlaying = true;
    }

    void Update()
    {
        if (!m_isPlaying)
        {
            return;
        }
        m_swept = Mathf.Min(m_swept + m_angleVelocity * Time.deltaTime, m_angle);
        transform.position = m_center + new Vector3(Mathf.Cos(m_swept), Mathf.Sin(m_swept), 0) * m_radius;
        if (m_swept >= m_angle)
        {
            m_isPlaying = false;
        }
    }
}
