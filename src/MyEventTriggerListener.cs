using System;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Click and pointer-down events of a UI object, with the object and the event data. A disabled
/// listener raises nothing.
/// </summary>
public class MyEventTriggerListener : MonoBehaviour, IPointerClickHandler, IPointerDownHandler
{
    public event Action<GameObject, PointerEventData> OnClick;
    public event Action<GameObject, PointerEventData> OnDown;

    public static MyEventTriggerListener Get(GameObject go)
    {
        MyEventTriggerListener listener = go.GetComponent<MyEventTriggerListener>();
        if (listener == null)
        {
            listener = go.AddComponent<MyEventTriggerListener>();
        }
        return listener;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (enabled && OnClick != null)
        {
            OnClick(gameObject, eventData);
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (enabled && OnDown != null)
        {
            OnDown(gameObject, eventData);
        }
    }
}
