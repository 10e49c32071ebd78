// Stand-in for Unity's UnityEngine.Animator (engine is not rebuilt): holds parameters and the state last played per layer; no clips run, so animation events are not fired.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        readonly Dictionary<int, AnimatorStateInfo> states = new Dictionary<int, AnimatorStateInfo>();

        public float speed = 1f;

        public void SetBool(string name, bool value)
        {
            parameters[name] = value;
        }

        public bool GetBool(string name)
        {
            object value;
            return parameters.TryGetValue(name, out value) && value is bool && (bool)value;
        }

        // A trigger is a bool parameter that a transition would reset; no transitions run here.
        public void SetTrigger(string name)
        {
            parameters[name] = true;
        }

        public void SetInteger(string name, int value)
        {
            parameters[name] = value;
        }

        public void Play(string stateName)
        {
            Play(stateName, -1, 0f);
        }

        public void Play(string stateName, int layer)
        {
            Play(stateName, layer, 0f);
        }

        // Layer -1 means the first layer that has the state; with no controller that is layer 0.
        public void Play(string stateName, int layer, float normalizedTime)
        {
            states[layer < 0 ? 0 : layer] = new AnimatorStateInfo(stateName, normalizedTime);
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            AnimatorStateInfo info;
            return states.TryGetValue(layerIndex, out info) ? info : new AnimatorStateInfo(null, 0f);
        }
    }
}
