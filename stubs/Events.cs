// Stand-in for UnityEngine.Events and UnityEngine.UI's Button, not Unity itself.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase<TAction> where TAction : Delegate
    {
        /// <summary>
        /// Holds only listeners added in code; Unity's UnityEvent also invokes persistent listeners
        /// set in the Inspector.
        /// </summary>
        protected readonly List<TAction> listeners = new List<TAction>();
        public void AddListener(TAction call) => listeners.Add(call);
        public void RemoveListener(TAction call) => listeners.Remove(call);
    }

    public class UnityEvent : UnityEventBase<UnityAction>
    {
        public void Invoke() { foreach (UnityAction call in listeners.ToArray()) call(); }
    }

    public class UnityEvent<T0> : UnityEventBase<UnityAction<T0>>
    {
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> call in listeners.ToArray()) call(arg0); }
    }
}

namespace UnityEngine.UI
{
    /// <summary>A click is onClick.Invoke().</summary>
    public class Button : MonoBehaviour
    {
        public Events.UnityEvent onClick = new Events.UnityEvent();
    }
}
