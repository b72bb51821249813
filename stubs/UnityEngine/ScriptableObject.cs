// Stand-in for UnityEngine.ScriptableObject (data assets; Resources.Load fills them from .asset JSON files).
using System;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        internal static ScriptableObject CreateInstance(Type type)
        {
            return (ScriptableObject)Activator.CreateInstance(type, true);
        }
    }
}
