// Stand-in for Unity's UnityEngine.Animator (engine is not rebuilt): holds parameters; no clips run, so animation events are not fired.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();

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

        public void Play(string stateName, int layer = -1, float normalizedTime = 0f)
        {
        }
    }
}
