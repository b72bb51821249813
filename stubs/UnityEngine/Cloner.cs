// Stand-in for Unity's serialization as Instantiate uses it: the clone gets what Unity serializes (public fields
// and [SerializeField] ones of serializable types; arrays, List<T> and [Serializable] classes copied deep);
// references to objects and components inside the cloned tree point to their clones.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        internal static Object Instantiate(Object original)
        {
            // Only a GameObject can be cloned here. Unity's Instantiate also accepts a component,
            // cloning its GameObject and returning the copy of that component, and it accepts
            // other objects such as assets.
            if (!(original is GameObject))
            {
                throw new ArgumentException("Instantiate: can't clone " + original);
            }
            return CloneTree((GameObject)original);
        }

        static GameObject CloneTree(GameObject original)
        {
            // by reference: a destroyed object compares equal to null, and so to any other destroyed one
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
            GameObject root = CloneObject(original, null, map, pairs);
            foreach (KeyValuePair<Component, Component> p in pairs)
            {
                CopyFields(p.Key, p.Value, map);
            }
            root.name = original.name + "(Clone)";
            root.m_Transform.m_LocalPosition = original.m_Transform.position;
            root.m_Transform.m_LocalRotation = original.m_Transform.rotation;
            Engine.AddToScene(root);
            return root;
        }

        static GameObject CloneObject(GameObject o, Transform parent, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            GameObject c = new GameObject(o.name, false);
            c.m_Active = o.m_Active;
            map[o] = c;
            map[o.m_Transform] = c.m_Transform;
            c.m_Transform.m_LocalPosition = o.m_Transform.m_LocalPosition;
            c.m_Transform.m_LocalRotation = o.m_Transform.m_LocalRotation;
            c.m_Transform.m_LocalScale = o.m_Transform.m_LocalScale;
            c.m_Transform.SetParentKeepLocal(parent);
            foreach (Component comp in o.m_Components)
            {
                if (comp is Transform)
                {
                    continue;
                }
                Component nc = Engine.CreateComponent(comp.GetType(), c);
                if (comp is Behaviour)
                {
                    ((Behaviour)nc).m_Enabled = ((Behaviour)comp).m_Enabled;
                }
                map[comp] = nc;
                pairs.Add(new KeyValuePair<Component, Component>(comp, nc));
            }
            foreach (Transform child in o.m_Transform.m_Children)
            {
                CloneObject(child.gameObject, c.m_Transform, map, pairs);
            }
            return c;
        }

        static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in SerializedFields(from.GetType()))
            {
                f.SetValue(to, CopyValue(f.GetValue(from), f.FieldType, map, 0));
            }
        }

        static object CopyValue(object value, Type type, Dictionary<Object, Object> map, int depth)
        {
            // A null value stays null here. Unity's serializer gives the clone an empty array,
            // list or string, or a new instance of a [Serializable] class, in place of null.
            if (value == null)
            {
                return null;
            }
            if (value is Object)
            {
                Object mapped;
                return map.TryGetValue((Object)value, out mapped) ? mapped : value;
            }
            if (type.IsArray)
            {
                Array a = (Array)value;
                Type e = type.GetElementType();
                Array copy = Array.CreateInstance(e, a.Length);
                for (int i = 0; i < a.Length; i++)
                {
                    copy.SetValue(CopyValue(a.GetValue(i), e, map, depth + 1), i);
                }
                return copy;
            }
            if (IsList(type))
            {
                Type e = type.GetGenericArguments()[0];
                IList copy = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value)
                {
                    copy.Add(CopyValue(item, e, map, depth + 1));
                }
                return copy;
            }
            if (IsUserSerializable(type) && depth < 10)
            {
                object copy = NewInstance(type);
                foreach (FieldInfo f in SerializedFields(type))
                {
                    f.SetValue(copy, CopyValue(f.GetValue(value), f.FieldType, map, depth + 1));
                }
                return copy;
            }
            return value;
        }

        internal static object NewInstance(Type type)
        {
            if (type.IsValueType || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
            {
                return Activator.CreateInstance(type, true);
            }
            return RuntimeHelpers.GetUninitializedObject(type);
        }

        static Dictionary<Type, List<FieldInfo>> s_Fields = new Dictionary<Type, List<FieldInfo>>();

        // the fields Unity would serialize, base classes' first; the engine's own base classes hold none
        internal static List<FieldInfo> SerializedFields(Type type)
        {
            List<FieldInfo> fields;
            if (s_Fields.TryGetValue(type, out fields))
            {
                return fields;
            }
            fields = new List<FieldInfo>();
            List<Type> chain = new List<Type>();
            for (Type t = type; t != null && t != typeof(Object) && t != typeof(Component) && t != typeof(Behaviour)
                && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
            {
                chain.Insert(0, t);
            }
            foreach (Type t in chain)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly)
                    {
                        continue;
                    }
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && IsSerializable(f.FieldType))
                    {
                        fields.Add(f);
                    }
                }
            }
            s_Fields[type] = fields;
            return fields;
        }

        internal static bool IsList(Type type)
        {
            return type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>);
        }

        static bool IsSerializable(Type type)
        {
            if (type.IsPrimitive || type == typeof(string) || type.IsEnum || typeof(Object).IsAssignableFrom(type))
            {
                return true;
            }
            if (type.IsArray)
            {
                return type.GetArrayRank() == 1 && IsSerializable(type.GetElementType());
            }
            if (IsList(type))
            {
                return IsSerializable(type.GetGenericArguments()[0]);
            }
            if (type.IsValueType && type.Namespace == "UnityEngine")
            {
                return true;
            }
            return IsUserSerializable(type);
        }

        // a [Serializable] class or struct of the game or a stand-in (not the base library's)
        internal static bool IsUserSerializable(Type type)
        {
            return type.IsDefined(typeof(SerializableAttribute), false) && !type.IsAbstract && !type.IsGenericTypeDefinition
                && !type.IsPrimitive && !type.IsEnum && !typeof(Delegate).IsAssignableFrom(type)
                && type.Assembly != typeof(object).Assembly && (type.Namespace == null || !type.Namespace.StartsWith("System"));
        }
    }
}
