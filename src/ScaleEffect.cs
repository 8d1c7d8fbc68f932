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

    private void Awake()
    {
        m_originalScale = transform.localScale;
    }

    public void Show()
    {
        transform.DOKill();
        transform.localScale = m_originalScale;
        Sequence seq = DOTween.Sequence();
        seq.Append(transform.DOScale(m_originalScale * scale, duration / 2));
        seq.Append(transform.DOScale(m_originalScale, duration / 2));
    }
}
