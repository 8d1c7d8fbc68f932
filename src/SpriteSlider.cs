using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Fires onDown when the mouse goes down on the sprite, or slides onto it while held. While
/// disabled it does not fire.
/// </summary>
public class SpriteSlider : MonoBehaviour
{
    public UnityEvent onDown = new UnityEvent();

    bool m_isOver;

    void OnDisable()
    {
        m_isOver = false;
    }

    void Update()
    {
        if (!Input.GetMouseButton(0))
        {
            m_isOver = false;
            return;
        }
        Collider2D[] hits = Physics2D.OverlapPointAll(Camera.main.ScreenToWorldPoint(Input.mousePosition));
        bool isOver = hits.Length > 0 && hits[0].transform.IsChildOf(transform);
        if (isOver && !m_isOver)
        {
            onDown.Invoke();
        }
        m_isOver = isOver;
    }
}
