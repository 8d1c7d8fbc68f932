using System;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Show and disappear animation of a popup, layer or button: a scale pop-in from zero, and a
/// shrink to zero. The show also plays by itself when the object is enabled.
/// </summary>
public class UIEffect : MonoBehaviour
{
    public float showDuration = 0.5f;
    public float disappearDuration = 0.3f;

    /// <summary>
    /// True: Disappear destroys the object (popups). False: it only deactivates it (menu, buttons).
    /// </summary>
    public bool isDestroy = true;

    public event Action OnShowEnd;
    public event Action OnDisappearEnd;

    private Vector3 m_originalScale = Vector3.one;

    private void Awake()
    {
        m_originalScale = transform.localScale;
    }

    private void OnEnable()
    {
        Show();
    }

    public void Show()
    {
        transform.DOKill();
        transform.localScale = Vector3.zero;
        transform.DOScale(m_originalScale, showDuration).SetEase(Ease.OutBack).OnComplete(() =>
        {
            if (OnShowEnd != null)
            {
                OnShowEnd();
            }
        });
    }

    public void Disappear()
    {
        transform.DOKill();
        transform.DOScale(Vector3.zero, disappearDuration).SetEase(Ease.InBack).OnComplete(() =>
        {
            if (OnDisappearEnd != null)
            {
                OnDisappearEnd();
            }
            if (isDestroy)
            {
                Destroy(gameObject);
            }
            else
            {
                gameObject.SetActive(false);
            }
        });
    }

    /// <summary>
    /// Back to the state before a show: no running tween, scale zero.
    /// </summary>
    public void Restart()
    {
        transform.DOKill();
        transform.localScale = Vector3.zero;
    }
}
