using UnityEngine;
using DG.Tweening;

/// <summary>
/// Drags a sprite with the mouse. A press whose topmost collider is this object or a child starts
/// the drag; the object follows the mouse while the button is held. On release it tweens back to
/// where the drag began, unless releaseAutoBack is off. Disabling it stops a drag at once.
/// </summary>
public class MySpriteDrag : MonoBehaviour
{
    public event System.Action<MySpriteDrag> OnBeginDragAction;
    public event System.Action<MySpriteDrag> OnEndDragAction;
    public event System.Action<MySpriteDrag> OnTweenBackAction;

    public bool releaseAutoBack = true;

    const float BackDuration = 0.3f;

    Vector3 m_backPosition;
    Quaternion m_defaultRotation;
    Vector3 m_defaultScale;
    Vector3 m_offset;
    bool m_isDragging;
    Tween m_backTween;

    internal bool isDragging
    {
        get { return m_isDragging; }
    }

    /// <summary>
    /// The point that hover targets test: the child "trigger" if there is one.
    /// </summary>
    internal Vector3 HitPoint
    {
        get
        {
            Transform trigger = transform.Find("trigger");
            return trigger != null ? trigger.position : transform.position;
        }
    }

    void Awake()
    {
        m_backPosition = transform.position;
        m_defaultRotation = transform.localRotation;
        m_defaultScale = transform.localScale;
    }

    void OnDisable()
    {
        m_isDragging = false;
    }

    void Update()
    {
        if (m_isDragging)
        {
            if (Input.GetMouseButton(0))
            {
                Vector3 mouse = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                transform.position = new Vector3(mouse.x + m_offset.x, mouse.y + m_offset.y, transform.position.z);
            }
            else
            {
                EndDrag();
            }
            return;
        }
        if (Input.GetMouseButtonDown(0) && IsTouched())
        {
            BeginDrag();
        }
    }

    bool IsTouched()
    {
        Collider2D[] hits = Physics2D.OverlapPointAll(Camera.main.ScreenToWorldPoint(Input.mousePosition));
        return hits.Length > 0 && hits[0].transform.IsChildOf(transform);
    }

    void BeginDrag()
    {
        m_isDragging = true;
        m_backPosition = transform.position;
        m_offset = transform.position - Camera.main.ScreenToWorldPoint(Input.mousePosition);
        if (OnBeginDragAction != null)
        {
            OnBeginDragAction(this);
        }
    }

    void EndDrag()
    {
        m_isDragging = false;
        if (OnEndDragAction != null)
        {
            OnEndDragAction(this);
        }
        // Drop targets hear of the release first: a handler that takes the object disables the
        // drag or turns releaseAutoBack off, and then it does not return.
        foreach (PutLogic put in FindObjectsOfType<PutLogic>())
        {
            put.OnDrop(this);
        }
        if (enabled && releaseAutoBack)
        {
            TweenBack();
        }
    }

    void TweenBack()
    {
        // Only the previous return stops: a slide-out that the step started on the tool runs on.
        if (m_backTween != null)
        {
            m_backTween.Kill();
        }
        m_backTween = transform.DOMove(m_backPosition, BackDuration).OnComplete(() =>
        {
            if (OnTweenBackAction != null)
            {
                OnTweenBackAction(this);
            }
        });
    }

    /// <summary>
    /// Tweens home and raises OnTweenBackAction; the drag is enabled again with auto return on.
    /// </summary>
    public void BackPosition()
    {
        enabled = true;
        releaseAutoBack = true;
        TweenBack();
    }

    public void SetDefaultRotation()
    {
        transform.localRotation = m_defaultRotation;
    }

    public void SetDefaultScale()
    {
        transform.localScale = m_defaultScale;
    }
}
