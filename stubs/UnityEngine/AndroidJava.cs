// Stand-in for UnityEngine.AndroidJavaObject / AndroidJavaClass: a Java class name reaches the C# stand-in whose
// full name is that name (stubs/Plugins); calls go by reflection (Call/Get to instance members, CallStatic/GetStatic
// to static ones); a returned stand-in object comes back wrapped as an AndroidJavaObject.
using System;
using System.Reflection;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        internal Type m_Class;
        internal object m_Instance;

        public AndroidJavaObject(string className, params object[] args)
        {
            m_Class = FindClass(className);
            m_Instance = Activator.CreateInstance(m_Class, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, args, null);
        }

        internal AndroidJavaObject(Type javaClass, object instance)
        {
            m_Class = javaClass;
            m_Instance = instance;
        }

        internal static Type FindClass(string className)
        {
            Type t = Engine.FindType(className);
            if (t == null)
            {
                // Throws a plain System.Exception carrying the Java error text, as the NoSuchField
                // and NoSuchMethod cases below also do. Unity throws AndroidJavaException in these
                // cases.
                throw new Exception("AndroidJavaException: java.lang.ClassNotFoundException: " + className);
            }
            return t;
        }

        public void Call(string methodName, params object[] args)
        {
            Invoke(methodName, args, false);
        }

        public T Call<T>(string methodName, params object[] args)
        {
            return Wrap<T>(Invoke(methodName, args, false));
        }

        public void CallStatic(string methodName, params object[] args)
        {
            Invoke(methodName, args, true);
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            return Wrap<T>(Invoke(methodName, args, true));
        }

        // a static field or property
        public T GetStatic<T>(string fieldName)
        {
            FieldInfo f = m_Class.GetField(fieldName, BindingFlags.Public | BindingFlags.Static);
            if (f != null)
            {
                return Wrap<T>(f.GetValue(null));
            }
            PropertyInfo p = m_Class.GetProperty(fieldName, BindingFlags.Public | BindingFlags.Static);
            if (p != null)
            {
                return Wrap<T>(p.GetValue(null, null));
            }
            throw new Exception("AndroidJavaException: java.lang.NoSuchFieldError: " + m_Class.FullName + "." + fieldName);
        }

        /// <summary>
        /// Releases nothing here. Unity's Dispose frees the reference to the Java-side object.
        /// </summary>
        public void Dispose()
        {
        }

        object Invoke(string methodName, object[] args, bool isStatic)
        {
            BindingFlags flags = BindingFlags.Public | (isStatic ? BindingFlags.Static : BindingFlags.Instance);
            foreach (MethodInfo m in m_Class.GetMethods(flags))
            {
                if (m.Name == methodName && Fits(m.GetParameters(), args))
                {
                    try
                    {
                        return m.Invoke(isStatic ? null : m_Instance, args);
                    }
                    catch (TargetInvocationException e)
                    {
                        throw e.InnerException;
                    }
                }
            }
            throw new Exception("AndroidJavaException: java.lang.NoSuchMethodError: " + m_Class.FullName + "." + methodName);
        }

        static bool Fits(ParameterInfo[] ps, object[] args)
        {
            if (ps.Length != args.Length)
            {
                return false;
            }
            for (int i = 0; i < ps.Length; i++)
            {
                if (args[i] == null ? ps[i].ParameterType.IsValueType : !ps[i].ParameterType.IsInstanceOfType(args[i]))
                {
                    return false;
                }
            }
            return true;
        }

        static T Wrap<T>(object result)
        {
            if (typeof(T) == typeof(AndroidJavaObject))
            {
                return result == null ? default(T) : (T)(object)new AndroidJavaObject(result.GetType(), result);
            }
            return (T)result;
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(FindClass(className), null)
        {
        }
    }
}
