// Stand-in for UnityEngine.MonoBehaviour: the game's scripts. The engine calls Awake, OnEnable, Start, Update, LateUpdate, OnDisable and OnDestroy (see Engine); coroutines and Invoke.
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null && ReferenceEquals(routine.m_Owner, this)) routine.m_Done = true;
        }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine c in Engine.s_Coroutines)
            {
                if (ReferenceEquals(c.m_Owner, this) && c.m_Routine == routine) c.m_Done = true;
            }
        }

        // Calls the method (of any access) after time seconds of scaled time, even while disabled.
        public void Invoke(string methodName, float time) => Engine.AddTimer(this, methodName, time);
    }
}
