// Stand-in for Unity's UnityEngine.Events.UnityEvent (engine is not rebuilt): the scene's listeners and runtime listeners.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    [Serializable]
    public class UnityEvent
    {
        // Runtime listeners are not copied by Instantiate, as in Unity.
        [NonSerialized] List<UnityAction> calls;
        // Set by the scene (the Inspector's list); RemoveAllListeners leaves them, as in Unity.
        [NonSerialized] List<UnityAction> persistentCalls = new List<UnityAction>();

        List<UnityAction> Calls
        {
            get { return calls ?? (calls = new List<UnityAction>()); }
        }

        public void AddListener(UnityAction call)
        {
            Calls.Add(call);
        }

        // The host's part: a listener the scene sets, as the Inspector would.
        public void AddPersistentListener(UnityAction call)
        {
            persistentCalls.Add(call);
        }

        public void RemoveAllListeners()
        {
            Calls.Clear();
        }

        public void Invoke()
        {
            // A copy, so listeners may add or remove listeners while they run.
            foreach (UnityAction call in persistentCalls.ToArray())
            {
                call();
            }
            foreach (UnityAction call in Calls.ToArray())
            {
                call();
            }
        }
    }
}
