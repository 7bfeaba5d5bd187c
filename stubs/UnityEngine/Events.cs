// Stand-in for UnityEngine.Events: the UnityAction<T0, T1> delegate and UnityEvent (no listeners: the ones set in the Inspector are not here, so Invoke calls nothing).
using System;

namespace UnityEngine.Events
{
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    [Serializable]
    public class UnityEvent
    {
        public void Invoke() { }
    }
}
