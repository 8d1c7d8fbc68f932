/*
 * Extends the UI ScrollRect with five additions: a switchable drag gate, an endless carousel that
 * moves a child from one end to the other when the content drifts one child slot, scale and
 * vertical-offset effects driven by each child's world x, and snapping to whole child widths by
 * retuning decelerationRate every LateUpdate. Start caches the children in goArr and derives their
 * spacing from the first and last child positions. While drag is enabled, onValueChanged then
 * drives the loop, zoom and curve effects. Init, InitAll, InitAllReverse and DisappearFunc tween
 * the content's world x with DOTween, turning dragging off during the tween and restoring it in
 * the completion callback. After a loop rotation, OnDrag resets ScrollRect's private drag origin
 * by reflection so the drag continues from the new layout.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;
using System.Reflection;
using UnityEngine.Events;
using System.Collections.Generic;
using System;

public class ScrollRectExtends : ScrollRect
{
    /// <summary>
    /// When false, the drag overrides and onValueChangeAction return at once. The tween methods
    /// clear it for the length of their tweens and put the saved value back when done.
    /// </summary>
    public bool dragEnable = true;

    /// <summary>
    /// Optional hooks, each null-checked before it is invoked. The init-begin hook is raised only
    /// by InitAll and InitAllReverse in auto-enter mode; the init-end hook is raised by those two
    /// and by Init, also only in auto-enter mode.
    /// </summary>
    public Action OnInitBeginCallBack;
    public Action OnInitEndCallBack;
    public Action OnBeginDragCallBack;
    public Action OnDragCallBack;
    public Action OnEndDragCallBack;

    /// <summary>
    /// Enables the carousel wrap in onValueChangeAction and the drag-origin reset in OnDrag.
    /// </summary>
    [Header("Loop")]
    [SerializeField]
    public bool isLooop = false;

    //循环中子对象数量
    private int m_sibilingCount = 0;

    /// <summary>
    /// Set after a loop wrap moves a child and zeroes the content position. The next OnDrag
    /// consumes it to reset the drag origin, and OnBeginDrag clears it.
    /// </summary>
    private bool m_isOnValueChangedExt;
    private Vector2 m_PointerStartLocalCursorExt;//拖拽开始时的坐标
    private Vector2 m_PointerStartLocalCursorStore;

    /// <summary>
    /// When set, every scroll change rescales each cached child through ZoomInOut.
    /// </summary>
    public bool isZoomInOut = false;

    /// <summary>
    /// Children of content captured once in Start, in their starting sibling order. Later
    /// reordering by the loop does not change this list, so ZoomInOut and UpAndDown index it in the
    /// captured order.
    /// </summary>
    private List<GameObject> goArr = new List<GameObject>();

    /// <summary>
    /// Span used to normalise a child's world x in ZoomInOut. It stays 1 unless Start finds a
    /// nonzero x for both the first and the last child.
    /// </summary>
    private float m_distance = 1f;
    private Vector3 m_oripos = Vector3.zero;
    /// <summary>
    /// World x that maps to 0 in that normalisation.
    /// </summary>
    private float m_minX;

    /// <summary>
    /// Sampled at the normalised position as a scale multiplier. ZoomInOut evaluates it without a
    /// null check, so it must be assigned whenever isZoomInOut is set.
    /// </summary>
    public AnimationCurve animCurve;

    /// <summary>
    /// Snap target recomputed each LateUpdate: the nearest of 0 and plus or minus one child width,
    /// plus a one-off push after release.
    /// </summary>
    private float m_distanceS;

    /// <summary>
    /// With isIntegerRect set, LateUpdate snaps to multiples of the first child's width.
    /// IntegerRect is the number of extra widths pushed in the release direction.
    /// </summary>
    public bool isIntegerRect = false;
    public int IntegerRect = 1;
    /// <summary>
    /// Set by OnEndDrag and cleared by OnDrag or by LateUpdate after use, so the extra push is
    /// added once per release.
    /// </summary>
    private bool m_firstSetDistance = false;

    /// <summary>
    /// Selects the offset-then-slide entry animations in Init, InitAll and InitAllReverse.
    /// </summary>
    public bool isAutoEnter = false;
    /// <summary>
    /// Enables the vertical shift of each child's "anchor" transform in UpAndDown.
    /// </summary>
    public bool isUpandDown = false;
    public float curveOffsetY = -50f;
    /// <summary>
    /// True while an Init tween runs with isUpandDown set. It lets LateUpdate run UpAndDown even
    /// though drag is off and onValueChangeAction skips it.
    /// </summary>
    private bool m_isCurveInit = false;
    /// <summary>
    /// Set in Start from Screen.width / 2, which is integer division: an odd width of 1081 gives
    /// 540.
    /// </summary>
    private float m_halfscreenWidth;

    public override void OnBeginDrag(PointerEventData eventData)
    {
        if (!dragEnable)
        {
            return;
        }
        // base.OnBeginDrag records its own pointer and content origin for the new drag, so a
        // pending wrap reset is no longer needed.
        m_isOnValueChangedExt = false;

        base.OnBeginDrag(eventData);

        if (OnBeginDragCallBack != null)
        {
            OnBeginDragCallBack();
        }
    }

    public override void OnDrag(PointerEventData eventData)
    {
        if (!dragEnable)
        {
            return;
        }
        // After a wrap, the content was snapped to zero, but the base class still measures the
        // drag from the old pointer origin and content start. Without this reset, the next
        // base.OnDrag would move the content back by the distance already dragged, undoing the
        // wrap.
        if (isLooop && m_isOnValueChangedExt)
        {
            Type type = GetType();
            // Uses the base type because these fields are private to ScrollRect, and GetField with
            // these flags does not return private fields declared on a base class.
            type = type.BaseType;
            BindingFlags bind = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;

            FieldInfo fieldPointerStartLocalCursor = type.GetField("m_PointerStartLocalCursor", bind);
            FieldInfo fieldContentStartPosition = type.GetField("m_ContentStartPosition", bind);

            m_PointerStartLocalCursorExt = Vector2.zero;

            // The pointer's current position in viewRect space becomes the new drag origin, and
            // the content start is set to zero to match the snapped position.
            RectTransformUtility.ScreenPointToLocalPointInRectangle(viewRect, eventData.position, eventData.pressEventCamera, out m_PointerStartLocalCursorExt);

            fieldPointerStartLocalCursor.SetValue(this, m_PointerStartLocalCursorExt);
            fieldContentStartPosition.SetValue(this, Vector2.zero);

            m_isOnValueChangedExt = false;

        }

        // Any drag movement cancels a snap push still pending from an earlier release.
        m_firstSetDistance = false;

        if (OnDragCallBack != null)
        {
            OnDragCallBack();
        }

        base.OnDrag(eventData);
    }

    public override void OnEndDrag(PointerEventData eventData)
    {
        if (!dragEnable)
        {
            return;
        }

        base.OnEndDrag(eventData);

        if (OnEndDragCallBack != null)
        {
            OnEndDragCallBack();
        }

        // Requests one push of IntegerRect child widths in the release direction on the next
        // LateUpdate.
        m_firstSetDistance = true;
    }

    //第一次开启
    protected override void Awake()
    {
        base.Awake();
    }

    // Use this for initialization
    protected override void Start()
    {
        base.Start();

        // The count and goArr are captured once here; the wrap and the effects use this count, not
        // the live child count.
        m_sibilingCount = content.childCount;
        onValueChanged.AddListener(onValueChangeAction);

        float chidlx = 0;
        float lastchildx = 0;
        m_halfscreenWidth = Screen.width / 2;

        // Only the first and last child x are kept. With a single child only the first is read, so
        // lastchildx stays 0 and the spacing below is skipped.
        for (int i = 0; i < m_sibilingCount; i++)
        {
            goArr.Add(content.GetChild(i).gameObject);
            if (i == 0)
            {
                chidlx = (content.GetChild(i).position.x);
            }
            else if (i == (m_sibilingCount - 1))
            {
                lastchildx = (content.GetChild(i).position.x);
            }
        }

        // A zero x at either end is treated as unset, leaving m_distance at 1 and m_minX at 0.
        if (chidlx != 0 && lastchildx != 0)
        {
            // Widens the span so the end children sit one step in from each edge. With 5 children
            // from x 100 to 500: the step is 400 / 4 = 100, m_distance = 400 * 6 / 4 = 600, m_minX
            // = 100 - 600 / 6 = 0, and the children normalise to 1/6 through 5/6.
            m_distance = (lastchildx - chidlx) * (m_sibilingCount + 1) / (m_sibilingCount > 1 ? m_sibilingCount - 1 : 1);
            m_minX = chidlx - m_distance / (m_sibilingCount + 1);
        }

        // Runs after goArr is filled, because it hands that list on.
        LockInit();
    }

    public void Init(float scrollTime = 1f)
    {

        // The saved value is restored in the tween's completion callback. Calling again before
        // then would save false as the value to restore.
        bool isdragEnable = dragEnable;
        dragEnable = false;

        if (GetComponent<Image>())
        {
            GetComponent<Image>().enabled = true;

            Debug.Log("init=================" + this.gameObject);
        }

        if (isAutoEnter)
        {
            // The loop flag is paused for the tween and restored in its completion callback.
            bool wasLooping = isLooop;
            isLooop = false;

            // Shifts the content right by rect.width / 100 * 2 world units (24 for a 1200-wide
            // content) before tweening its world x back to 0.
            content.transform.position = new Vector3(content.transform.position.x + content.GetComponent<RectTransform>().rect.width / 100 * 2, content.transform.position.y, content.transform.position.z);

            gameObject.SetActive(true);

            if (isUpandDown)
            {
                m_isCurveInit = true;
            }

            content.transform.DOMoveX(0, scrollTime).OnComplete(() =>
            {
                dragEnable = isdragEnable;

                m_isCurveInit = false;

                isLooop = wasLooping;

                if (OnInitEndCallBack != null)
                {
                    OnInitEndCallBack();
                }
            });
        }
        else
        {
            // Without auto-enter there is no starting offset. The duration is fixed at 1 second
            // regardless of scrollTime, and OnInitEndCallBack is not raised.
            gameObject.SetActive(true);

            if (isUpandDown)
            {
                m_isCurveInit = true;
            }

            content.transform.DOMoveX(0, 1f).OnComplete(() =>
            {
                m_isCurveInit = false;
                dragEnable = isdragEnable;
            });
        }

    }

    public void InitAll(float offset = 4f)
    {
        bool isdragEnable = dragEnable;
        dragEnable = false;

        if (GetComponent<Image>())
        {
            GetComponent<Image>().enabled = true;
        }

        if (isAutoEnter)
        {
            if (OnInitBeginCallBack != null)
            {
                OnInitBeginCallBack();
            }

            Sequence seqa = DOTween.Sequence();
            bool wasLooping = isLooop;
            isLooop = false;

            // The content sweeps across and settles. It starts at half its width in units plus
            // offset, tweens to the mirrored negative value over 8 seconds, then to 0 over 4. With
            // width 1200 and offset 4, the path is 10, then -10, then 0.
            content.transform.position = new Vector3(content.GetComponent<RectTransform>().rect.width / 100 / 2 + offset,
            content.transform.position.y, content.transform.position.z);
            gameObject.SetActive(true);

            seqa.Append(content.transform.DOMoveX(-content.GetComponent<RectTransform>().rect.width / 100 / 2 - offset, 8f));
            seqa.Append(content.transform.DOMoveX(0, 4f));

            // Runs only after both moves finish, restoring drag and loop and raising
            // OnInitEndCallBack.
            seqa.AppendCallback(() =>
            {
                dragEnable = isdragEnable;
                isLooop = wasLooping;

                if (OnInitEndCallBack != null)
                {
                    OnInitEndCallBack();
                }
            });
        }
        else
        {
            // A plain 4-second tween to 0 that restores only the drag flag and raises neither init
            // hook.
            gameObject.SetActive(true);

            content.transform.DOMoveX(0, 4f)
               .OnComplete(() =>
               {
                   dragEnable = isdragEnable;
                   });
        }
    }

    public void InitAllReverse(float offset = -2f)
    {
        bool isdragEnable = dragEnable;
        dragEnable = false;

        if (GetComponent<Image>())
        {
            GetComponent<Image>().enabled = true;
        }

        if (isAutoEnter)
        {
            if (OnInitBeginCallBack != null)
            {
                OnInitBeginCallBack();
            }

            Sequence seqa = DOTween.Sequence();
            bool wasLooping = isLooop;
            isLooop = false;

            // Mirror of InitAll, moving right first over 6 seconds, then back over 3. With width
            // 1200 and the default offset -2, the path is -4, then 4, then 0.
            content.transform.position = new Vector3(-content.GetComponent<RectTransform>().rect.width / 100 / 2 - offset,
            content.transform.position.y, content.transform.position.z);
            gameObject.SetActive(true);

            seqa.Append(content.transform.DOMoveX(content.GetComponent<RectTransform>().rect.width / 100 / 2 + offset, 6f));
            seqa.Append(content.transform.DOMoveX(0, 3f));

            seqa.AppendCallback(() =>
            {
                dragEnable = isdragEnable;
                isLooop = wasLooping;

                if (OnInitEndCallBack != null)
                {
                    OnInitEndCallBack();
                }
            });
        }
        else
        {
            gameObject.SetActive(true);

            content.transform.DOMoveX(0, 4f)
               .OnComplete(() =>
               {
                   dragEnable = isdragEnable;
                   });
        }
    }

    //消失
    public void DisappearFunc(bool isdestroy = false)
    {
        // Hides the background Image and slides the content to world x 50 over one second, then
        // deactivates the object and destroys it if requested.
        bool isdragEnable = dragEnable;
        dragEnable = false;

        if (GetComponent<Image>())
        {
            GetComponent<Image>().enabled = false;
            Debug.Log("DisFunc=================" + this.gameObject);
        }

        // Both branches tween the same way; only this branch pauses and restores the loop flag.
        if (isLooop)
        {
            bool wasLooping = isLooop;
            isLooop = false;

            content.transform.DOMoveX(50, 1f)
                .OnComplete(() =>
            {
                isLooop = wasLooping;
                dragEnable = isdragEnable;
                this.gameObject.SetActive(false);

                if (isdestroy)
                {
                    Destroy(this.gameObject);
                }
            });
        }
        else
        {
            content.transform.DOMoveX(50, 1f)
                .OnComplete(() =>
            {
                dragEnable = isdragEnable;
                this.gameObject.SetActive(false);
                if (isdestroy)
                {
                    Destroy(this.gameObject);
                }
            });
        }
    }

    void onValueChangeAction(Vector2 vec2)
    {
        // While drag is off, neither the effects nor the wrap run, so during the tweens only
        // m_isCurveInit keeps the curve effect going.
        if (!dragEnable)
        {
            return;
        }
        if (isZoomInOut)
        {
            ZoomInOut();
        }

        if (isUpandDown)
        {
            UpAndDown();
        }

        if (isLooop)
        {
            // The wrap threshold is one child slot, content width / count, minus 1. With 5
            // children in a 1000-wide content: at x <= -199 the first child moves to the end, at x
            // >= 199 the last child moves to the front, and in both cases the content snaps back
            // to 0.
            if (content.anchoredPosition.x <= 0 - (1f / m_sibilingCount) * content.rect.width + 1)//手拉向左
            {
                content.GetChild(0).SetAsLastSibling();

                SetContentAnchoredPosition(Vector2.zero);
                // Tells the next OnDrag to reset its drag origin to match the snapped position.
                m_isOnValueChangedExt = true;

            }
            else if (content.anchoredPosition.x >= 1f / m_sibilingCount * content.rect.width - 1)//手拉向右
            {
                content.GetChild(m_sibilingCount - 1).SetAsFirstSibling();
                SetContentAnchoredPosition(Vector2.zero);
                m_isOnValueChangedExt = true;
            }
        }
    }

    private void ZoomInOut()
    {
        for (int i = 0; i < m_sibilingCount; i++)
        {
            if (m_distance != 0)
            {
                // Scale is a triangle peaking mid-span, times the curve. With t = (x - m_minX) /
                // m_distance, the triangle is 2 * (0.5 - |0.5 - t|): t = 0.5 gives 1, t = 1/6
                // gives 1/3, and t = 0 or 1 gives 0.
                goArr[i].transform.localScale = (0.5f - Mathf.Abs(0.5f - (goArr[i].transform.position.x - m_minX) / m_distance)) * Vector3.one * 2
                 * animCurve.Evaluate((goArr[i].transform.position.x - m_minX) / m_distance);
            }
        }
    }

    private void UpAndDown()
    {
        float distanceAbsNormal = 0f;

        for (int i = 0; i < m_sibilingCount; i++)
        {
            // Distance is the child's absolute world x, measured from x = 0. Children without a
            // transform named "anchor" are skipped.
            distanceAbsNormal = Mathf.Abs(goArr[i].transform.position.x);
            if (goArr[i].transform.Find("anchor"))
            {
                if (distanceAbsNormal != 0)
                {
                    // The offset is curveOffsetY / half width * 100 * |x|. With -50 and a half
                    // width of 540, a child at x 5.4 is moved by -50.
                    goArr[i].transform.Find("anchor").localPosition = m_oripos + new Vector3(0, curveOffsetY / m_halfscreenWidth * 100 * distanceAbsNormal, 0);
                }
                else
                {
                    goArr[i].transform.Find("anchor").localPosition = m_oripos;
                }
            }
        }
    }

    protected override void LateUpdate()
    {
        if (isIntegerRect)
        {
            // Picks the nearest snap point relative to the current anchored x each frame;
            // ChooseDirection shows the cases.
            m_distanceS = ChooseDirection(content.anchoredPosition.x);

            if (m_firstSetDistance)
            {
                // A velocity.x of exactly 0 counts as the positive direction.
                if (velocity.x >= 0)
                {
                    m_distanceS += content.GetChild(0).GetComponent<RectTransform>().sizeDelta.x * IntegerRect;
                }
                else
                {
                    m_distanceS -= content.GetChild(0).GetComponent<RectTransform>().sizeDelta.x * IntegerRect;
                }
                Debug.Log(m_distanceS);
                m_firstSetDistance = false;
            }

            if (velocity.x != 0)
            {
                // Retunes decelerationRate each frame from the target, the current x velocity and
                // the unscaled frame time, so the snap keeps tracking as inertia slows. Zero
                // velocity leaves the previous rate in place.
                decelerationRate = Mathf.Pow(1f / (1f - m_distanceS / velocity.x / Time.unscaledDeltaTime), 1f / Time.unscaledDeltaTime);
            }
        }

        //滚动条初始化的超级滚动效果
        if (m_isCurveInit && isUpandDown)
        {
            UpAndDown();
        }

        // base.LateUpdate applies inertia after the rate is set, so this frame's deceleration
        // already uses it.
        base.LateUpdate();
    }

    private float ChooseDirection(float X)
    {
        // Returns whichever of 0, +w and -w lies nearest X, where w is the first child's
        // sizeDelta.x; ties go to 0 first, then +w. With w = 200: X = 80 gives 0, X = 120 gives
        // 200, and X = -150 gives -200.
        if (Mathf.Abs(X) <= Mathf.Abs(X - content.GetChild(0).GetComponent<RectTransform>().sizeDelta.x))
        {
            if (Mathf.Abs(X) <= Mathf.Abs(X + content.GetChild(0).GetComponent<RectTransform>().sizeDelta.x))
            {
                return 0;
            }
        }
        if (Mathf.Abs(X) >= Mathf.Abs(X - content.GetChild(0).GetComponent<RectTransform>().sizeDelta.x))
        {
            if (Mathf.Abs(X - content.GetChild(0).GetComponent<RectTransform>().sizeDelta.x)
                <= Mathf.Abs(X + content.GetChild(0).GetComponent<RectTransform>().sizeDelta.x))
            {
                return content.GetChild(0).GetComponent<RectTransform>().sizeDelta.x;
            }
        }
        return -content.GetChild(0).GetComponent<RectTransform>().sizeDelta.x;
    }


    private void LockInit()
    {
        // Acts only when a RewardManager is on the same object. That manager receives goArr, and
        // each child whose children include a MyUGUIDrag gets a handler.
        RewardManager rewardManager = gameObject.GetComponent<RewardManager>();

        if (rewardManager != null)
        {
            rewardManager.m_utils = goArr;
            foreach (GameObject go in goArr)
            {
                if (go.GetComponentInChildren<MyUGUIDrag>())
                {
                    // The handler returns the inverse of rewardManager.Requeset for that child:
                    // false when Requeset returns true, true otherwise.
                    go.GetComponentInChildren<MyUGUIDrag>().OnCheckRewardAction += (ud) =>
                    {
                        Debug.Log("======OnClickCallback");

                        bool handled = rewardManager.Requeset(go.gameObject, 0, true);
                        Debug.Log("======request===" + handled);

                        if (handled)
                        {
                            return false;
                        }
                        else
                        {
                            return true;
                        }
                    };
                }
            }
        }

    }
}
