// Stand-in for Unity's inspector attributes (engine is not rebuilt).
using System;

namespace UnityEngine
{
    public sealed class SerializeField : Attribute
    {
    }

    public sealed class HideInInspector : Attribute
    {
    }
}
