// Stand-in for Unity's UnityEngine.AnimatorStateInfo (engine is not rebuilt): the state an Animator last played.
namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        readonly string stateName;
        readonly float time;

        internal AnimatorStateInfo(string stateName, float normalizedTime)
        {
            this.stateName = stateName;
            time = normalizedTime;
        }

        public float normalizedTime
        {
            get { return time; }
        }

        public bool IsName(string name)
        {
            return stateName != null && (stateName == name || name.EndsWith("." + stateName));
        }
    }
}
