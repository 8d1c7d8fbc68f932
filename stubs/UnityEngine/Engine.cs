// Part of the stand-in for the Unity engine: the player loop, life cycle, coroutines, Invoke and Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal sealed class SceneData
    {
        public string name;
        public int buildIndex;
        public bool loaded = true;
    }

    internal static class Engine
    {
        internal static bool s_buildingAsset;
        private static readonly List<GameObject> s_objects = new List<GameObject>();
        private static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
        private static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
        private static readonly List<(MonoBehaviour mb, string method, float at)> s_invokes = new List<(MonoBehaviour, string, float)>();
        private static readonly List<(Object obj, float at)> s_destroys = new List<(Object, float)>();
        internal static readonly List<SceneData> s_scenes = new List<SceneData>();
        internal static readonly List<Action> s_pendingLoads = new List<Action>();
        internal static SceneData DontDestroyScene = new SceneData { name = "DontDestroyOnLoad", buildIndex = -1 };
        internal static SceneData ActiveScene;

        static Engine()
        {
            Clear();
        }

        internal static void Clear()
        {
            // Like quitting the player: every object gets its OnDisable and OnDestroy, also those
            // that such a call creates.
            for (int pass = 0; pass < 3 && s_objects.Count > 0; pass++)
            {
                foreach (GameObject go in s_objects.ToArray())
                {
                    if (!go.m_destroyed && go.transform.m_parent == null)
                    {
                        try
                        {
                            DestroyNow(go);
                        }
                        catch (Exception e)
                        {
                            Debug.LogException(e);
                        }
                    }
                }
            }
            s_objects.Clear();
            s_behaviours.Clear();
            s_coroutines.Clear();
            s_invokes.Clear();
            s_destroys.Clear();
            s_scenes.Clear();
            s_pendingLoads.Clear();
            ActiveScene = new SceneData { name = "", buildIndex = -1 };
            s_scenes.Add(ActiveScene);
        }

        internal static IEnumerable<GameObject> LiveObjects()
        {
            return s_objects.ToArray();
        }

        internal static void Register(GameObject go)
        {
            go.m_scene = ActiveScene;
            s_objects.Add(go);
        }

        internal static void ComponentAdded(Component c)
        {
            if (!(c is MonoBehaviour mb) || c.gameObject.m_isAsset)
            {
                return;
            }
            s_behaviours.Add(mb);
            if (mb.gameObject.activeInHierarchy)
            {
                Awake(mb);
                if (mb.m_enabled && !mb.m_destroyed)
                {
                    Enable(mb);
                }
            }
        }

        private static void Awake(MonoBehaviour mb)
        {
            mb.m_awoken = true;
            CallMessage(mb, "Awake", null);
        }

        private static void Enable(MonoBehaviour mb)
        {
            mb.m_onEnableCalled = true;
            CallMessage(mb, "OnEnable", null);
        }

        private static void Disable(MonoBehaviour mb)
        {
            mb.m_onEnableCalled = false;
            CallMessage(mb, "OnDisable", null);
        }

        internal static void EnabledChanged(MonoBehaviour mb)
        {
            if (!mb.m_awoken || mb.m_destroyed || !mb.gameObject.activeInHierarchy)
            {
                return;
            }
            if (mb.m_enabled && !mb.m_onEnableCalled)
            {
                Enable(mb);
            }
            else if (!mb.m_enabled && mb.m_onEnableCalled)
            {
                Disable(mb);
            }
        }

        // Runs Awake/OnEnable or OnDisable through the part of the hierarchy whose state changed;
        // destroying disables an object that is still active.
        internal static void ActiveChanged(GameObject go, bool nowActive, bool destroying = false)
        {
            if (go.m_isAsset || go.m_destroyed)
            {
                return;
            }
            foreach (Component c in go.m_components.ToArray())
            {
                if (!(c is MonoBehaviour mb) || mb.m_destroyed || (!destroying && go.activeInHierarchy != nowActive))
                {
                    continue;
                }
                if (nowActive)
                {
                    if (!mb.m_awoken)
                    {
                        Awake(mb);
                    }
                    if (mb.m_enabled && !mb.m_onEnableCalled && !mb.m_destroyed)
                    {
                        Enable(mb);
                    }
                }
                else
                {
                    if (mb.m_onEnableCalled)
                    {
                        Disable(mb);
                    }
                    StopCoroutines(mb, co => true);
                }
            }
            foreach (Transform child in go.transform.m_children.ToArray())
            {
                if (child.gameObject.m_activeSelf)
                {
                    ActiveChanged(child.gameObject, nowActive, destroying);
                }
            }
        }

        internal static object Call(MonoBehaviour mb, string method, object arg)
        {
            for (Type t = mb.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != method)
                    {
                        continue;
                    }
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length == 0)
                    {
                        return Invoke(m, mb, new object[0]);
                    }
                    if (ps.Length == 1 && (arg == null || ps[0].ParameterType.IsInstanceOfType(arg)))
                    {
                        return Invoke(m, mb, new object[] { arg });
                    }
                }
            }
            // When no method matches, null comes back and nothing is logged, whereas Unity logs an
            // error for Invoke or StartCoroutine by name in that case.
            return null;
        }

        private static object Invoke(MethodInfo m, object target, object[] args)
        {
            try
            {
                return m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                return null;
            }
        }

        internal static bool CallMessage(MonoBehaviour mb, string method, object arg)
        {
            for (Type t = mb.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == method && m.GetParameters().Length <= 1)
                    {
                        object r = Invoke(m, mb, m.GetParameters().Length == 0 ? new object[0] : new object[] { arg });
                        if (r is IEnumerator e && mb.gameObject.activeInHierarchy)
                        {
                            StartCoroutine(mb, e, method);
                        }
                        return true;
                    }
                }
            }
            return false;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine, string methodName)
        {
            if (routine == null)
            {
                return null;
            }
            if (!mb.gameObject.activeInHierarchy)
            {
                Debug.LogWarning("Coroutine couldn't be started because the game object '" + mb.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine { m_owner = mb, m_methodName = methodName };
            co.m_stack.Push(routine);
            s_coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour mb, Predicate<Coroutine> match)
        {
            foreach (Coroutine co in s_coroutines.ToArray())
            {
                if (co.m_owner == (object)mb && match(co))
                {
                    co.m_done = true;
                    s_coroutines.Remove(co);
                }
            }
        }

        // Runs the coroutine until its next yield and records what it waits for.
        private static void Advance(Coroutine co)
        {
            co.m_wait = null;
            co.m_endOfFrame = false;
            while (!co.m_done && co.m_stack.Count > 0)
            {
                IEnumerator top = co.m_stack.Peek();
                if (!top.MoveNext())
                {
                    co.m_stack.Pop();
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested)
                {
                    co.m_stack.Push(nested);
                    continue;
                }
                if (y is WaitForSeconds w)
                {
                    co.m_resumeAt = Time.time + w.m_seconds;
                }
                else if (y is WaitForEndOfFrame)
                {
                    co.m_endOfFrame = true;
                }
                co.m_wait = y;
                co.m_frame = Time.frameCount;
                return;
            }
            co.m_done = true;
            s_coroutines.Remove(co);
        }

        private static bool Ready(Coroutine co)
        {
            object w = co.m_wait;
            if (!co.m_endOfFrame && co.m_frame == Time.frameCount)
            {
                return false;
            }
            if (w is WaitForSeconds)
            {
                return Time.time >= co.m_resumeAt - 0.00001f;
            }
            if (w is Coroutine c)
            {
                return c.m_done;
            }
            if (w is AsyncOperation op)
            {
                return op.isDone;
            }
            return true;
        }

        private static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in s_coroutines.ToArray())
            {
                if (co.m_done || co.m_endOfFrame != endOfFrame || !Ready(co))
                {
                    continue;
                }
                if (co.m_owner == null || !co.m_owner.gameObject.activeInHierarchy)
                {
                    co.m_done = true;
                    s_coroutines.Remove(co);
                    continue;
                }
                Advance(co);
            }
        }

        internal static void AddInvoke(MonoBehaviour mb, string method, float time)
        {
            s_invokes.Add((mb, method, Time.time + time));
        }

        private static void RunInvokes()
        {
            foreach (var inv in s_invokes.ToArray())
            {
                if (Time.time < inv.at - 0.00001f || !s_invokes.Contains(inv))
                {
                    continue;
                }
                s_invokes.Remove(inv);
                if (inv.mb == null)
                {
                    continue;
                }
                Call(inv.mb, inv.method, null);
            }
        }

        internal static void ScheduleDestroy(Object obj, float t)
        {
            s_destroys.Add((obj, Time.time + t));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.m_destroyed)
            {
                return;
            }
            // A Transform passed here is left as it is and nothing is logged, whereas Unity
            // refuses to destroy a Transform and logs an error.
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy)
                {
                    ActiveChanged(go, false, true);
                }
                DestroyTree(go);
                Transform p = go.transform.m_parent;
                if (p != null)
                {
                    p.m_children.Remove(go.transform);
                    go.transform.m_parent = null;
                }
            }
            else if (obj is Component c && !(c is Transform))
            {
                if (c is MonoBehaviour mb)
                {
                    if (mb.m_onEnableCalled)
                    {
                        Disable(mb);
                    }
                    StopCoroutines(mb, co => true);
                    if (mb.m_awoken)
                    {
                        CallMessage(mb, "OnDestroy", null);
                    }
                    s_behaviours.Remove(mb);
                }
                c.gameObject.m_components.Remove(c);
                c.m_destroyed = true;
            }
            else if (!(obj is Component))
            {
                obj.m_destroyed = true;
            }
        }

        private static void DestroyTree(GameObject go)
        {
            foreach (Component c in go.m_components.ToArray())
            {
                if (c is MonoBehaviour mb)
                {
                    StopCoroutines(mb, co => true);
                    s_invokes.RemoveAll(i => i.mb == (object)mb);
                    if (mb.m_awoken && !mb.m_destroyed)
                    {
                        CallMessage(mb, "OnDestroy", null);
                    }
                    s_behaviours.Remove(mb);
                }
                c.m_destroyed = true;
            }
            go.m_destroyed = true;
            s_objects.Remove(go);
            foreach (Transform child in go.transform.m_children.ToArray())
            {
                DestroyTree(child.gameObject);
            }
        }

        internal static void DestroyScene(SceneData scene)
        {
            foreach (GameObject go in s_objects.ToArray())
            {
                if (go.m_scene == scene && go.transform.m_parent == null && !go.m_destroyed)
                {
                    DestroyNow(go);
                }
            }
        }

        // One frame of the player loop.
        internal static void Frame()
        {
            // Unlike Unity's player loop, this frame never calls FixedUpdate or OnGUI and runs no
            // physics step.
            Time.frameCount++;
            Time.time += Time.deltaTime;
            Time.unscaledTime += Time.Step;
            foreach (Action load in s_pendingLoads.ToArray())
            {
                s_pendingLoads.Remove(load);
                load();
            }
            foreach (MonoBehaviour mb in s_behaviours.ToArray())
            {
                if (!mb.m_destroyed && !mb.m_started && mb.m_awoken && mb.isActiveAndEnabled)
                {
                    mb.m_started = true;
                    CallMessage(mb, "Start", null);
                }
            }
            foreach (MonoBehaviour mb in s_behaviours.ToArray())
            {
                if (mb.m_destroyed || !mb.isActiveAndEnabled)
                {
                    continue;
                }
                if (!mb.m_started)
                {
                    mb.m_started = true;
                    CallMessage(mb, "Start", null);
                }
                else
                {
                    CallMessage(mb, "Update", null);
                }
            }
            RunInvokes();
            RunCoroutines(false);
            Host.RaiseTick();
            foreach (MonoBehaviour mb in s_behaviours.ToArray())
            {
                if (!mb.m_destroyed && mb.m_started && mb.isActiveAndEnabled)
                {
                    CallMessage(mb, "LateUpdate", null);
                }
            }
            RunCoroutines(true);
            foreach (var d in s_destroys.ToArray())
            {
                if (d.at <= Time.time + 0.00001f)
                {
                    s_destroys.Remove(d);
                    if (d.obj != null)
                    {
                        DestroyNow(d.obj);
                    }
                }
            }
            Input.EndFrame();
        }
    }
}
