using System;
using UnityEngine;

/// <summary>
/// Shared part of the hover logics (PourLogic, CutLogic, MixLogic, PaintLogic, PutLogic).
/// On a target, OnHoverEvent passes each dragged tool whose hit point (its child "trigger", else
/// its position) lies on the target's colliders, once a frame. On a tool, OnHoverOutEvent passes
/// the tool itself when its hit point leaves the hover target it was over.
/// </summary>
public class HoverLogic : MonoBehaviour
{
    public event Action<GameObject> OnHoverEvent;
    public event Action<GameObject> OnHoverOutEvent;

    bool m_isOnTarget;

    protected virtual void Update()
    {
        foreach (MySpriteDrag drag in FindObjectsOfType<MySpriteDrag>())
        {
            if (drag.isDragging && drag.gameObject != gameObject && IsUnder(drag.HitPoint))
            {
                Hover(drag.gameObject);
            }
        }
        CheckHoverOut();
    }

    /// <summary>
    /// True when the point lies on a collider of this object or of its children.
    /// </summary>
    internal bool IsUnder(Vector3 point)
    {
        foreach (Collider2D hit in Physics2D.OverlapPointAll(point))
        {
            if (hit.transform.IsChildOf(transform))
            {
                return true;
            }
        }
        return false;
    }

    protected void Hover(GameObject tool)
    {
        if (OnHoverEvent != null)
        {
            OnHoverEvent(tool);
        }
    }

    void CheckHoverOut()
    {
        MySpriteDrag drag = GetComponent<MySpriteDrag>();
        if (drag == null)
        {
            return;
        }
        bool isOnTarget = false;
        foreach (Collider2D hit in Physics2D.OverlapPointAll(drag.HitPoint))
        {
            HoverLogic target = hit.GetComponentInParent<HoverLogic>();
            if (target != null && target.gameObject != gameObject && target.isActiveAndEnabled)
            {
                isOnTarget = true;
            }
        }
        if (m_isOnTarget && !isOnTarget && OnHoverOutEvent != null)
        {
            OnHoverOutEvent(gameObject);
        }
        m_isOnTarget = isOnTarget;
    }
}
