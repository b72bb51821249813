// Stand-in for UnityEngine.SerializeField: marks a private field as serialized (copied by Instantiate, set from
// the resource files).
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }
}
