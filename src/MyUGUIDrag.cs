using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Drags a UI item with the pointer and returns it to its place on release. OnCheckRewardAction
/// is asked first; a false answer (a locked item) blocks the drag.
/// </summary>
public class MyUGUIDrag : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public event Func<MyUGUIDrag, bool> OnCheckRewardAction;

    private bool m_isDrag;
    private Vector3 m_startPos;

    public void OnBeginDrag(PointerEventData eventData)
    {
        m_isDrag = OnCheckRewardAction == null || OnCheckRewardAction(this);
        if (m_isDrag)
        {
            transform.DOKill();
            m_startPos = transform.localPosition;
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (m_isDrag)
        {
            transform.localPosition += new Vector3(eventData.delta.x, eventData.delta.y, 0);
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (m_isDrag)
        {
            m_isDrag = false;
            transform.DOLocalMove(m_startPos, 0.3f);
        }
    }
}
