using DG.Tweening;
using UnityEngine;

/// <summary>
/// The tutorial hand of the current scene: one tapping hand and one dragging hand at most. A new
/// hint of a kind replaces the old one; a hint that does not repeat goes away when it has played.
/// </summary>
public class GuideManager : MonoBehaviour
{
    private static GuideManager m_instance;

    public static GuideManager Instance
    {
        get
        {
            if (m_instance == null)
            {
                new GameObject("[GuideManager]").AddComponent<GuideManager>();
            }
            return m_instance;
        }
    }

    private GameObject m_touch;
    private GameObject m_move;

    private void Awake()
    {
        m_instance = this;
    }

    /// <summary>
    /// A hand tapping at pos + offset, after delay seconds; it taps twice unless isRepeat.
    /// The fourth and fifth arguments change nothing here.
    /// </summary>
    public void ShowGuideTouch(Vector3 pos, bool isRepeat = false, float delay = 0f, bool b4 = false, Object p5 = null, Vector3 offset = default(Vector3))
    {
        RemoveGuideTouch();
        m_touch = CreateHand("GuideTouch", pos + offset);
        GameObject hand = m_touch;
        hand.transform.DOScale(0.8f, 0.3f).SetDelay(delay).SetLoops(isRepeat ? -1 : 4, LoopType.Yoyo).OnComplete(() =>
        {
            Destroy(hand);
        });
    }

    /// <summary>
    /// A hand moving from one point to another, after delay seconds; once, or over and over if
    /// isRepeat.
    /// </summary>
    public void ShowGuideMove(Vector3 from, Vector3 to, bool isRepeat = false, float delay = 0f)
    {
        RemoveGuideMove();
        m_move = CreateHand("GuideMove", from);
        GameObject hand = m_move;
        hand.transform.DOMove(to, 1f).SetDelay(delay).SetLoops(isRepeat ? -1 : 1, LoopType.Restart).OnComplete(() =>
        {
            Destroy(hand);
        });
    }

    /// <summary>
    /// id -1 means all; there is only one tapping hand.
    /// </summary>
    public void RemoveGuideTouch(int id = -1)
    {
        if (m_touch != null)
        {
            Destroy(m_touch);
            m_touch = null;
        }
    }

    public void RemoveGuideMove(int id = -1)
    {
        if (m_move != null)
        {
            Destroy(m_move);
            m_move = null;
        }
    }

    public void RemoveAllGuides()
    {
        RemoveGuideTouch();
        RemoveGuideMove();
    }

    private GameObject CreateHand(string handName, Vector3 pos)
    {
        GameObject hand = new GameObject(handName);
        hand.transform.SetParent(transform);
        hand.transform.position = pos;
        hand.AddComponent<SpriteRenderer>().sortingOrder = 1000;
        return hand;
    }
}
