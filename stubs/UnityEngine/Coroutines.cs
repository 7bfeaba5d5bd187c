// Stand-ins for UnityEngine's coroutine types: Coroutine, YieldInstruction, WaitForSeconds (scaled time) and AsyncOperation. The engine runs them (see Engine).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour m_Owner;
        internal readonly IEnumerator m_Routine;
        internal readonly List<IEnumerator> m_Stack = new List<IEnumerator>();   // nested IEnumerators, innermost last
        internal object m_Wait;
        internal double m_WakeTime;
        internal int m_LastFrame = -1;
        internal bool m_Done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_Owner = owner;
            m_Routine = routine;
            m_Stack.Add(routine);
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    // A scene load: progress rises over a few frames, then the scene loads and isDone turns true.
    public class AsyncOperation : YieldInstruction
    {
        internal string m_Scene;
        internal bool m_Now;
        internal int m_Frames;

        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
    }
}
