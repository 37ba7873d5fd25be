// Stand-in for Unity's UnityEvent, UnityEventBase and UnityAction (UnityEngine.Events): runtime listeners only.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public abstract class UnityEventBase
    {
        internal readonly List<UnityAction> _listeners = new List<UnityAction>();

        public void RemoveAllListeners() { _listeners.Clear(); }
    }

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { _listeners.Add(call); }

        // Calls the listeners added so far; a listener may change the list meanwhile.
        public void Invoke()
        {
            foreach (UnityAction call in _listeners.ToArray())
                call();
        }
    }
}
