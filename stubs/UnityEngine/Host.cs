// Part of the stand-in for the Unity engine: the host side that drives the player (frames, input,
// pointer events, scene builders, reset). It has no Unity counterpart.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    /// <summary>
    /// Drives the imitation engine from outside, without a Unity counterpart. Reset clears the
    /// engine, time, input, random, resources, main camera, scene builders and the Loaded and Urls
    /// lists, then raises Resetting. Frame steps a set number of frames, and Run always steps at
    /// least one. Mouse and key calls write Input's fields directly. Pointer climbs from an object
    /// through its parents and stops at the first level where any active component handles the
    /// event, after every such component there has received it.
    /// </summary>
    public enum PointerEvent
    {
        Down,
        Up,
        Click,
        BeginDrag,
        Drag,
        EndDrag,
    }

    public static class Host
    {
        internal sealed class SceneBuilder
        {
            public Action build;
            public int buildIndex;
        }

        internal static readonly Dictionary<string, SceneBuilder> s_builders = new Dictionary<string, SceneBuilder>();

        public static readonly List<string> Loaded = new List<string>();
        public static readonly List<string> Urls = new List<string>();

        public static event Action Tick;
        public static event Action Resetting;

        internal static void RaiseTick()
        {
            Tick?.Invoke();
        }

        public static void Reset()
        {
            Engine.Clear();
            Time.Reset();
            Input.Reset();
            Random.Reset();
            Resources.Reset();
            Camera.s_main = null;
            s_builders.Clear();
            Loaded.Clear();
            Urls.Clear();
            Resetting?.Invoke();
        }

        public static void Frame(int n = 1)
        {
            for (int i = 0; i < n; i++)
            {
                Engine.Frame();
            }
        }

        public static void Run(float seconds)
        {
            float end = Time.time + seconds - 0.00001f;
            do
            {
                Engine.Frame();
            }
            while (Time.time < end);
        }

        public static void AddScene(string name, Action build, int buildIndex = 0)
        {
            s_builders[name] = new SceneBuilder { build = build, buildIndex = buildIndex };
        }

        public static void MouseMove(Vector3 screen)
        {
            Input.s_mousePosition = screen;
        }

        public static void MouseDown()
        {
            Input.s_button = true;
            Input.s_down = true;
        }

        public static void MouseUp()
        {
            Input.s_button = false;
            Input.s_up = true;
        }

        public static void Key(KeyCode key)
        {
            Input.s_keys.Add(key);
        }

        public static Vector3 ScreenPoint(Vector3 world)
        {
            return Camera.main.WorldToScreenPoint(world);
        }

        // Sends a pointer event to the first object, from go up through its parents, that handles it.
        public static void Pointer(GameObject go, PointerEvent kind, Vector2 screen = default(Vector2))
        {
            PointerEventData data = new PointerEventData(null) { position = screen };
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                bool handled = false;
                foreach (Component c in t.gameObject.GetComponents<Component>())
                {
                    if (c is Behaviour b && !b.isActiveAndEnabled)
                    {
                        continue;
                    }
                    handled |= Send(c, kind, data);
                }
                if (handled)
                {
                    return;
                }
            }
        }

        private static bool Send(Component c, PointerEvent kind, PointerEventData data)
        {
            switch (kind)
            {
                case PointerEvent.Down when c is IPointerDownHandler h:
                    h.OnPointerDown(data);
                    return true;
                case PointerEvent.Up when c is IPointerUpHandler h:
                    h.OnPointerUp(data);
                    return true;
                case PointerEvent.Click when c is IPointerClickHandler h:
                    h.OnPointerClick(data);
                    return true;
                case PointerEvent.BeginDrag when c is IBeginDragHandler h:
                    h.OnBeginDrag(data);
                    return true;
                case PointerEvent.Drag when c is IDragHandler h:
                    h.OnDrag(data);
                    return true;
                case PointerEvent.EndDrag when c is IEndDragHandler h:
                    h.OnEndDrag(data);
                    return true;
            }
            return false;
        }
    }
}
