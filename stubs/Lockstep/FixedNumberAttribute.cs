// Stand-in for the Lockstep framework's [FixedNumber] (outside code): marks a long field as 16.16 fixed point.
using System;

namespace Lockstep
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class FixedNumberAttribute : Attribute
    {
    }
}
