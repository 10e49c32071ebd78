// Stand-in for Unity's UnityEngine.Events.UnityEvent (engine is not rebuilt): the scene's listeners and runtime listeners.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    [Serializable]
    public class UnityEvent
    {
        // Runtime listeners are not copied by Instantiate, as in Unity.
        [NonSerialized] List<UnityAction> calls;
        // Set by the scene (the Inspector's list): a method and the arguments the Inspector gives it. RemoveAllListeners
        // leaves them and Instantiate copies them, as in Unity.
        [NonSerialized] List<KeyValuePair<Delegate, object[]>> persistentCalls = new List<KeyValuePair<Delegate, object[]>>();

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
            persistentCalls.Add(new KeyValuePair<Delegate, object[]>(call, new object[0]));
        }

        public void AddPersistentListener<T>(UnityAction<T> call, T argument)
        {
            persistentCalls.Add(new KeyValuePair<Delegate, object[]>(call, new object[] { argument }));
        }

        // Instantiate's part: a call on an object inside the copied hierarchy calls that object's copy.
        internal void CopyPersistentCalls(UnityEvent source, IDictionary<object, object> copies)
        {
            foreach (KeyValuePair<Delegate, object[]> call in source.persistentCalls)
            {
                object target;
                Delegate method = call.Key.Target != null && copies.TryGetValue(call.Key.Target, out target)
                    ? Delegate.CreateDelegate(call.Key.GetType(), target, call.Key.Method) : call.Key;
                persistentCalls.Add(new KeyValuePair<Delegate, object[]>(method, call.Value));
            }
        }

        public void RemoveAllListeners()
        {
            Calls.Clear();
        }

        public void Invoke()
        {
            // A copy, so listeners may add or remove listeners while they run.
            foreach (KeyValuePair<Delegate, object[]> call in persistentCalls.ToArray())
            {
                call.Key.Method.Invoke(call.Key.Target, BindingFlags.DoNotWrapExceptions, null, call.Value, null);
            }
            foreach (UnityAction call in Calls.ToArray())
            {
                call();
            }
        }
    }
}
