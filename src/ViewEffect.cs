/*
 * Grows a view from zero to its Awake scale after a delay, and shrinks it to zero before
 * destroying it, both over duration.
 */
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Popup view: grows in after a delay, shrinks away and destroys itself.
/// </summary>
public class ViewEffect : MonoBehaviour
{
    public float duration = 0.3f;

    private Vector3 m_originalScale = Vector3.one;

    private void Awake()
    {
        m_originalScale = transform.localScale;
    }

    public void DelayShow(float delay)
    {
        transform.DOKill();
        // Set at once, so the view stays hidden at zero scale through the whole delay.
        transform.localScale = Vector3.zero;
        transform.DOScale(m_originalScale, duration).SetEase(Ease.OutBack).SetDelay(delay);
    }

    public void Disappear()
    {
        transform.DOKill();
        transform.DOScale(Vector3.zero, duration).SetEase(Ease.InBack).OnComplete(() =>
        {
            Destroy(gameObject);
        });
    }
}
