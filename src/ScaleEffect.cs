using DG.Tweening;
using UnityEngine;

/// <summary>
/// A pop: the object swells a little above its scale and settles back.
/// </summary>
public class ScaleEffect : MonoBehaviour
{
    public float scale = 1.2f;
    public float duration = 0.3f;

    private Vector3 m_originalScale = Vector3.one;
    private bool m_hasScale;

    public void Show()
    {
        // Taken at the first show: a UIEffect on the same object may hold the scale at zero
        // until its own show has ended.
        if (!m_hasScale)
        {
            m_originalScale = transform.localScale;
            m_hasScale = true;
        }
        transform.DOKill();
        transform.localScale = m_originalScale;
        Sequence seq = DOTween.Sequence();
        seq.Append(transform.DOScale(m_originalScale * scale, duration / 2));
        seq.Append(transform.DOScale(m_originalScale, duration / 2));
    }
}
