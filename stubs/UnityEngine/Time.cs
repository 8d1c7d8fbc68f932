// Part of the stand-in for the Unity engine: the simulated clock and the yield instructions.
using System.Collections;

namespace UnityEngine
{
    public static class Time
    {
        internal const float Step = 1f / 60f;
        private static float s_timeScale = 1f;

        public static float time { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static float realtimeSinceStartup => unscaledTime;
        public static int frameCount { get; internal set; }
        public static float deltaTime => Step * s_timeScale;
        public static float unscaledDeltaTime => Step;

        public static float timeScale
        {
            get { return s_timeScale; }
            set { s_timeScale = value; }
        }

        internal static void Reset()
        {
            time = 0f;
            unscaledTime = 0f;
            frameCount = 0;
            s_timeScale = 1f;
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_seconds;

        public WaitForSeconds(float seconds)
        {
            m_seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_owner;
        internal string m_methodName;
        internal readonly System.Collections.Generic.Stack<IEnumerator> m_stack = new System.Collections.Generic.Stack<IEnumerator>();
        internal object m_wait;
        internal float m_resumeAt;
        internal int m_frame;
        internal bool m_endOfFrame;
        internal bool m_done;
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }
}
