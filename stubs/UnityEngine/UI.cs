// Part of the stand-in for the Unity engine: the uGUI components (Canvas, Image, Text, Button, Toggle,
// ToggleGroup, Slider, ScrollRect, CanvasScaler) and RectTransformUtility, as the game calls them.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.EventSystems
{
    /// <summary>
    /// Gives the game minimal uGUI components, in which UIBehaviour's lifecycle hooks are empty
    /// virtual methods. Button and Toggle act on left clicks only while they are active and
    /// interactable. A Toggle registers with its ToggleGroup when enabled and leaves it when
    /// disabled, and turning one on switches the group's others off. Slider clamps its value to its
    /// range and raises onValueChanged only when the value changes. ScrollRect moves its content
    /// through anchoredPosition with drag, rubber-band and inertia math. It reports the normalized
    /// position whenever the bounds or the position change.
    /// </summary>
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake()
        {
        }

        protected virtual void OnEnable()
        {
        }

        protected virtual void Start()
        {
        }

        protected virtual void OnDisable()
        {
        }

        public virtual bool IsActive()
        {
            return isActiveAndEnabled;
        }
    }
}

namespace UnityEngine
{
    /// <summary>
    /// Canvas has no members in this stub, unlike Unity's, which carries render mode, sorting and
    /// scale settings.
    /// </summary>
    public sealed class Canvas : Behaviour
    {
    }

    public static class RectTransformUtility
    {
        // Without a camera the canvas is screen-space overlay: world units are screen pixels.
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            Vector3 world = new Vector3(screenPoint.x, screenPoint.y, rect.position.z);
            if (cam != null)
            {
                world = cam.ScreenToWorldPoint(new Vector3(screenPoint.x, screenPoint.y, rect.position.z - cam.transform.position.z));
            }
            localPoint = rect.InverseTransformPoint(world);
            // This stub always returns true. Unity returns false when a camera is given and the
            // screen ray misses the rectangle's plane.
            return true;
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : UIBehaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;

        // Unity gives every Graphic a RectTransform; one added to a plain object gets it here.
        public RectTransform rectTransform => transform as RectTransform ?? gameObject.AddComponent<RectTransform>();
    }

    public class Image : Graphic
    {
        public Sprite sprite;

        public void SetNativeSize()
        {
            if (sprite != null)
            {
                rectTransform.sizeDelta = sprite.rect.size;
            }
        }
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class CanvasScaler : UIBehaviour
    {
        public Vector2 referenceResolution = new Vector2(800f, 600f);
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable = true;

        public virtual bool IsInteractable()
        {
            return interactable;
        }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || !IsInteractable())
            {
                return;
            }
            onClick.Invoke();
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        [SerializeField]
        private bool m_IsOn;
        [SerializeField]
        private ToggleGroup m_Group;

        public ToggleEvent onValueChanged = new ToggleEvent();

        public ToggleGroup group
        {
            get { return m_Group; }
            set { SetToggleGroup(value, true); }
        }

        public bool isOn
        {
            get { return m_IsOn; }
            set { Set(value); }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            SetToggleGroup(m_Group, false);
        }

        protected override void OnDisable()
        {
            SetToggleGroup(null, false);
            base.OnDisable();
        }

        private void SetToggleGroup(ToggleGroup newGroup, bool setMemberValue)
        {
            if (m_Group != null)
            {
                m_Group.UnregisterToggle(this);
            }
            if (setMemberValue)
            {
                m_Group = newGroup;
            }
            if (newGroup != null && IsActive())
            {
                newGroup.RegisterToggle(this);
            }
            if (newGroup != null && isOn && IsActive())
            {
                newGroup.NotifyToggleOn(this);
            }
        }

        private void Set(bool value)
        {
            if (m_IsOn == value)
            {
                return;
            }
            m_IsOn = value;
            // In a group that may not be empty, the last toggle on stays on.
            if (m_Group != null && IsActive())
            {
                if (m_IsOn || (!m_Group.AnyTogglesOn() && !m_Group.allowSwitchOff))
                {
                    m_IsOn = true;
                    m_Group.NotifyToggleOn(this);
                }
            }
            onValueChanged.Invoke(m_IsOn);
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || !IsInteractable())
            {
                return;
            }
            isOn = !isOn;
        }
    }

    public class ToggleGroup : UIBehaviour
    {
        public bool allowSwitchOff;

        private readonly List<Toggle> m_Toggles = new List<Toggle>();

        /// <summary>
        /// There is no membership check here. Unity throws an ArgumentException when the toggle is
        /// not registered with the group.
        /// </summary>
        public void NotifyToggleOn(Toggle toggle)
        {
            foreach (Toggle t in m_Toggles.ToArray())
            {
                if (t != toggle)
                {
                    t.isOn = false;
                }
            }
        }

        public void UnregisterToggle(Toggle toggle)
        {
            m_Toggles.Remove(toggle);
        }

        public void RegisterToggle(Toggle toggle)
        {
            if (!m_Toggles.Contains(toggle))
            {
                m_Toggles.Add(toggle);
            }
        }

        public bool AnyTogglesOn()
        {
            return m_Toggles.Find(t => t.isOn) != null;
        }
    }

    public class Slider : Selectable
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float>
        {
        }

        public float minValue;
        public float maxValue = 1f;
        [SerializeField]
        private float m_Value;

        public SliderEvent onValueChanged = new SliderEvent();

        public float value
        {
            get { return m_Value; }
            set
            {
                // There is no wholeNumbers option here. Unity's Slider can also round the clamped
                // value to an integer.
                float v = Mathf.Clamp(value, minValue, maxValue);
                if (m_Value == v)
                {
                    return;
                }
                m_Value = v;
                onValueChanged.Invoke(v);
            }
        }

        public float normalizedValue
        {
            get { return Mathf.Approximately(minValue, maxValue) ? 0f : Mathf.InverseLerp(minValue, maxValue, value); }
            set { this.value = Mathf.Lerp(minValue, maxValue, value); }
        }
    }

    // Unity's drag, elastic bounds and inertia, without layout groups and scrollbars.
    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public enum MovementType
        {
            Unrestricted,
            Elastic,
            Clamped,
        }

        [Serializable]
        public class ScrollRectEvent : UnityEvent<Vector2>
        {
        }

        public RectTransform content;
        public bool horizontal = true;
        public bool vertical = true;
        public MovementType movementType = MovementType.Elastic;
        public float elasticity = 0.1f;
        public bool inertia = true;
        public float decelerationRate = 0.135f;
        public RectTransform viewport;
        public ScrollRectEvent onValueChanged = new ScrollRectEvent();

        private Vector2 m_PointerStartLocalCursor = Vector2.zero;
        protected Vector2 m_ContentStartPosition = Vector2.zero;
        protected Bounds m_ContentBounds;
        private Bounds m_ViewBounds;
        private Vector2 m_Velocity;
        private bool m_Dragging;
        private Vector2 m_PrevPosition;
        private Bounds m_PrevContentBounds;
        private Bounds m_PrevViewBounds;
        private bool m_HasRebuiltLayout;

        protected RectTransform viewRect => viewport != null ? viewport : (RectTransform)transform;

        public Vector2 velocity
        {
            get { return m_Velocity; }
            set { m_Velocity = value; }
        }

        public Vector2 normalizedPosition => new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition);

        public float horizontalNormalizedPosition => NormalizedPosition(0);

        public float verticalNormalizedPosition => NormalizedPosition(1);

        private float NormalizedPosition(int axis)
        {
            UpdateBounds();
            if (m_ContentBounds.size[axis] <= m_ViewBounds.size[axis])
            {
                return m_ViewBounds.min[axis] > m_ContentBounds.min[axis] ? 1f : 0f;
            }
            return (m_ViewBounds.min[axis] - m_ContentBounds.min[axis]) / (m_ContentBounds.size[axis] - m_ViewBounds.size[axis]);
        }

        protected override void OnDisable()
        {
            m_Dragging = false;
            m_HasRebuiltLayout = false;
            m_Velocity = Vector2.zero;
            base.OnDisable();
        }

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive())
            {
                return;
            }
            UpdateBounds();
            m_PointerStartLocalCursor = Vector2.zero;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(viewRect, eventData.position, eventData.pressEventCamera, out m_PointerStartLocalCursor);
            m_ContentStartPosition = content.anchoredPosition;
            m_Dragging = true;
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left)
            {
                return;
            }
            m_Dragging = false;
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive())
            {
                return;
            }
            Vector2 localCursor;
            if (!RectTransformUtility.ScreenPointToLocalPointInRectangle(viewRect, eventData.position, eventData.pressEventCamera, out localCursor))
            {
                return;
            }
            UpdateBounds();
            Vector2 position = m_ContentStartPosition + (localCursor - m_PointerStartLocalCursor);
            Vector2 offset = CalculateOffset(position - content.anchoredPosition);
            position += offset;
            if (movementType == MovementType.Elastic)
            {
                for (int axis = 0; axis < 2; axis++)
                {
                    if (offset[axis] != 0)
                    {
                        position[axis] = position[axis] - RubberDelta(offset[axis], m_ViewBounds.size[axis]);
                    }
                }
            }
            SetContentAnchoredPosition(position);
        }

        protected virtual void SetContentAnchoredPosition(Vector2 position)
        {
            if (!horizontal)
            {
                position.x = content.anchoredPosition.x;
            }
            if (!vertical)
            {
                position.y = content.anchoredPosition.y;
            }
            if (position != content.anchoredPosition)
            {
                content.anchoredPosition = position;
                UpdateBounds();
            }
        }

        protected virtual void LateUpdate()
        {
            if (content == null)
            {
                return;
            }
            if (!m_HasRebuiltLayout)
            {
                UpdateBounds();
                UpdatePrevData();
                m_HasRebuiltLayout = true;
            }
            UpdateBounds();
            float deltaTime = Time.unscaledDeltaTime;
            Vector2 offset = CalculateOffset(Vector2.zero);
            if (!m_Dragging && (offset != Vector2.zero || m_Velocity != Vector2.zero))
            {
                Vector2 position = content.anchoredPosition;
                for (int axis = 0; axis < 2; axis++)
                {
                    if (movementType == MovementType.Elastic && offset[axis] != 0)
                    {
                        float speed = m_Velocity[axis];
                        position[axis] = SmoothDamp(content.anchoredPosition[axis], content.anchoredPosition[axis] + offset[axis], ref speed, elasticity, deltaTime);
                        if (Mathf.Abs(speed) < 1)
                        {
                            speed = 0;
                        }
                        m_Velocity[axis] = speed;
                    }
                    else if (inertia)
                    {
                        m_Velocity[axis] *= Mathf.Pow(decelerationRate, deltaTime);
                        if (Mathf.Abs(m_Velocity[axis]) < 1)
                        {
                            m_Velocity[axis] = 0;
                        }
                        position[axis] += m_Velocity[axis] * deltaTime;
                    }
                    else
                    {
                        m_Velocity[axis] = 0;
                    }
                }
                if (m_Velocity != Vector2.zero)
                {
                    if (movementType == MovementType.Clamped)
                    {
                        position += CalculateOffset(position - content.anchoredPosition);
                    }
                    SetContentAnchoredPosition(position);
                }
            }
            if (m_Dragging && inertia)
            {
                Vector2 newVelocity = (content.anchoredPosition - m_PrevPosition) / deltaTime;
                m_Velocity = Vector2.Lerp(m_Velocity, newVelocity, deltaTime * 10);
            }
            if (m_ViewBounds != m_PrevViewBounds || m_ContentBounds != m_PrevContentBounds || content.anchoredPosition != m_PrevPosition)
            {
                onValueChanged.Invoke(normalizedPosition);
                UpdatePrevData();
            }
        }

        private void UpdatePrevData()
        {
            m_PrevPosition = content == null ? Vector2.zero : content.anchoredPosition;
            m_PrevViewBounds = m_ViewBounds;
            m_PrevContentBounds = m_ContentBounds;
        }

        // View and content bounds in the view's space; content smaller than the view is padded to it.
        protected void UpdateBounds()
        {
            Rect view = viewRect.rect;
            m_ViewBounds = new Bounds(view.center, view.size);
            if (content == null)
            {
                m_ContentBounds = new Bounds();
                return;
            }
            Rect r = content.rect;
            Vector3 a = viewRect.InverseTransformPoint(content.TransformPoint(new Vector3(r.xMin, r.yMin, 0f)));
            Vector3 b = viewRect.InverseTransformPoint(content.TransformPoint(new Vector3(r.xMax, r.yMax, 0f)));
            Vector3 size = new Vector3(Mathf.Abs(b.x - a.x), Mathf.Abs(b.y - a.y), 0f);
            Vector3 center = new Vector3((a.x + b.x) / 2f, (a.y + b.y) / 2f, 0f);
            Vector3 excess = m_ViewBounds.size - size;
            for (int axis = 0; axis < 2; axis++)
            {
                if (excess[axis] > 0)
                {
                    center[axis] -= excess[axis] * (content.pivot[axis] - 0.5f);
                    size[axis] = m_ViewBounds.size[axis];
                }
            }
            m_ContentBounds = new Bounds(center, size);
        }

        private Vector2 CalculateOffset(Vector2 delta)
        {
            Vector2 offset = Vector2.zero;
            if (movementType == MovementType.Unrestricted)
            {
                return offset;
            }
            Vector2 min = m_ContentBounds.min + (Vector3)delta;
            Vector2 max = m_ContentBounds.max + (Vector3)delta;
            if (horizontal)
            {
                if (min.x > m_ViewBounds.min.x)
                {
                    offset.x = m_ViewBounds.min.x - min.x;
                }
                else if (max.x < m_ViewBounds.max.x)
                {
                    offset.x = m_ViewBounds.max.x - max.x;
                }
            }
            if (vertical)
            {
                if (max.y < m_ViewBounds.max.y)
                {
                    offset.y = m_ViewBounds.max.y - max.y;
                }
                else if (min.y > m_ViewBounds.min.y)
                {
                    offset.y = m_ViewBounds.min.y - min.y;
                }
            }
            return offset;
        }

        private static float RubberDelta(float overStretching, float viewSize)
        {
            return (1 - (1 / ((Mathf.Abs(overStretching) * 0.55f / viewSize) + 1))) * viewSize * Mathf.Sign(overStretching);
        }

        // Mathf.SmoothDamp without a speed limit.
        private static float SmoothDamp(float current, float target, ref float velocity, float smoothTime, float deltaTime)
        {
            smoothTime = Mathf.Max(0.0001f, smoothTime);
            float omega = 2f / smoothTime;
            float x = omega * deltaTime;
            float exp = 1f / (1f + x + 0.48f * x * x + 0.235f * x * x * x);
            float change = current - target;
            float temp = (velocity + omega * change) * deltaTime;
            velocity = (velocity - omega * temp) * exp;
            float output = target + (change + temp) * exp;
            if (target - current > 0f == output > target)
            {
                output = target;
                velocity = (output - target) / deltaTime;
            }
            return output;
        }
    }
}
