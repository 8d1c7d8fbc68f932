using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// A tap on a sprite's collider: pressed and released on it without the mouse moving away.
/// While disabled it does not fire.
/// </summary>
public class SpriteTouch : MonoBehaviour
{
    public UnityEvent onClick = new UnityEvent();

    // Screen pixels the mouse may move between press and release; more is a drag, not a tap.
    const float MoveThreshold = 20f;

    bool m_isPressed;
    Vector3 m_pressPosition;

    void OnDisable()
    {
        m_isPressed = false;
    }

    void Update()
    {
        if (Input.GetMouseButtonDown(0) && IsTouched())
        {
            m_isPressed = true;
            m_pressPosition = Input.mousePosition;
        }
        if (m_isPressed && Input.GetMouseButtonUp(0))
        {
            m_isPressed = false;
            if ((Input.mousePosition - m_pressPosition).magnitude <= MoveThreshold && IsTouched())
            {
                onClick.Invoke();
            }
        }
    }

    bool IsTouched()
    {
        Collider2D[] hits = Physics2D.OverlapPointAll(Camera.main.ScreenToWorldPoint(Input.mousePosition));
        return hits.Length > 0 && hits[0].transform.IsChildOf(transform);
    }
}
