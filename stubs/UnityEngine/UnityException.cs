// Stand-in for Unity's UnityEngine.UnityException (engine is not rebuilt).
using System;

namespace UnityEngine
{
    public class UnityException : Exception
    {
        public UnityException(string message) : base(message)
        {
        }
    }
}
