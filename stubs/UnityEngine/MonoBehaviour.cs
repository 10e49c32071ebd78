// Stand-in for Unity's UnityEngine.MonoBehaviour (engine is not rebuilt).
using System;
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken;
        [NonSerialized] internal bool started;
        [NonSerialized] internal bool startQueued;
        [NonSerialized] internal bool onEnableCalled;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return UnityHost.StartCoroutine(this, routine);
        }

        public void StopAllCoroutines()
        {
            UnityHost.StopAllCoroutines(this);
        }
    }
}
