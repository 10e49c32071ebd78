// Stand-in for Unity's UnityEngine.Events.UnityEvent (engine is not rebuilt): runtime listeners only.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    [Serializable]
    public class UnityEvent
    {
        // Runtime listeners are not copied by Instantiate, as in Unity.
        [NonSerialized] List<UnityAction> calls;

        List<UnityAction> Calls
        {
            get { return calls ?? (calls = new List<UnityAction>()); }
        }

        public void AddListener(UnityAction call)
        {
            Calls.Add(call);
        }

        public void RemoveAllListeners()
        {
            Calls.Clear();
        }

        public void Invoke()
        {
            // A copy, so listeners may add or remove listeners while they run.
            foreach (UnityAction call in Calls.ToArray())
            {
                call();
            }
        }
    }
}
