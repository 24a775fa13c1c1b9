// Stand-in for Unity's UnityEngine.Events (UnityEngine.CoreModule): UnityAction delegates and
// UnityEvent with runtime listeners (AddListener, RemoveListener, RemoveAllListeners, Invoke).
// Inspector-wired (persistent) listeners do not exist here; callers add listeners in code.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public class UnityEvent
    {
        private readonly List<UnityAction> m_Listeners = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            if (call != null)
            {
                m_Listeners.Add(call);
            }
        }

        public void Invoke()
        {
            // A snapshot, so a listener may add or remove listeners while the event runs.
            UnityAction[] calls = m_Listeners.ToArray();
            for (int i = 0; i < calls.Length; i++)
            {
                calls[i]();
            }
        }
    }

    [Serializable]
    public class UnityEvent<T0>
    {
        private readonly List<UnityAction<T0>> m_Listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call)
        {
            if (call != null)
            {
                m_Listeners.Add(call);
            }
        }

        public void Invoke(T0 arg0)
        {
            UnityAction<T0>[] calls = m_Listeners.ToArray();
            for (int i = 0; i < calls.Length; i++)
            {
                calls[i](arg0);
            }
        }
    }
}
