// Stand-in for Unity's player internals: the scene (every live GameObject), the MonoBehaviour messages and their
// order, coroutines, end-of-frame destroys, and one frame of the loop. The host (stubs/UnityPlayer) drives it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("UnityPlayer")]

namespace UnityEngine
{
    internal static class Engine
    {
        [ThreadStatic]
        internal static GameObject s_Constructing;

        static List<GameObject> s_Objects = new List<GameObject>();
        static List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        static List<Coroutine> s_Coroutines = new List<Coroutine>();
        static List<Object> s_DestroyQueue = new List<Object>();
        static double s_FixedTime;

        // the exceptions the game's messages threw (Unity logs them and goes on)
        internal static List<Exception> s_Exceptions = new List<Exception>();

        // a new run: what the last one left compares equal to null
        internal static void Reset()
        {
            foreach (GameObject go in s_Objects)
            {
                foreach (Component c in go.m_Components)
                {
                    c.m_Destroyed = true;
                }
                go.m_Destroyed = true;
            }
            s_Objects.Clear();
            s_Behaviours.Clear();
            s_Coroutines.Clear();
            s_DestroyQueue.Clear();
            s_Exceptions.Clear();
            s_FixedTime = 0;
            Time.Reset();
            Random.Reset();
            Input.Reset();
            Application.Reset();
            Resources.Reset();
        }

        internal static List<GameObject> AllObjects()
        {
            return new List<GameObject>(s_Objects);
        }

        // ---- objects and components ----

        internal static Component CreateComponent(Type type, GameObject go)
        {
            Component c;
            GameObject outer = s_Constructing;
            s_Constructing = go;
            try
            {
                c = (Component)Activator.CreateInstance(type, true);
            }
            catch (TargetInvocationException e)
            {
                throw e.InnerException;
            }
            finally
            {
                s_Constructing = outer;
            }
            go.m_Components.Add(c);
            return c;
        }

        internal static void AddToScene(GameObject root)
        {
            List<GameObject> tree = new List<GameObject>();
            Collect(root, tree);
            foreach (GameObject go in tree)
            {
                go.m_InScene = true;
                s_Objects.Add(go);
                foreach (Component c in go.m_Components)
                {
                    if (c is MonoBehaviour)
                    {
                        s_Behaviours.Add((MonoBehaviour)c);
                    }
                }
            }
            foreach (GameObject go in tree)
            {
                // Only the object's own active flag is checked. In Unity, a child of an inactive
                // parent gets neither Awake nor OnEnable, whatever its own flag says.
                if (go.m_Active && !go.m_Destroyed)
                {
                    foreach (Component c in go.m_Components.ToArray())
                    {
                        if (c is MonoBehaviour)
                        {
                            Activate((MonoBehaviour)c);
                        }
                    }
                }
            }
        }

        static void Collect(GameObject go, List<GameObject> into)
        {
            into.Add(go);
            foreach (Transform child in go.m_Transform.m_Children)
            {
                Collect(child.gameObject, into);
            }
        }

        internal static void OnComponentAdded(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb == null || !c.m_GameObject.m_InScene)
            {
                return;
            }
            s_Behaviours.Add(mb);
            if (c.m_GameObject.m_Active)
            {
                Activate(mb);
            }
        }

        // Awake once, then OnEnable if enabled
        static void Activate(MonoBehaviour mb)
        {
            if (!mb.m_Awoken)
            {
                mb.m_Awoken = true;
                Messages.Call(mb, "Awake");
            }
            if (mb.m_Enabled && !mb.m_OnEnableSent && mb.m_GameObject.m_Active && !mb.m_Destroyed)
            {
                mb.m_OnEnableSent = true;
                Messages.Call(mb, "OnEnable");
            }
        }

        static void Deactivate(MonoBehaviour mb)
        {
            if (mb.m_OnEnableSent)
            {
                mb.m_OnEnableSent = false;
                Messages.Call(mb, "OnDisable");
            }
        }

        internal static void SetActive(GameObject go, bool value)
        {
            if (go.m_Active == value)
            {
                return;
            }
            go.m_Active = value;
            if (!go.m_InScene || go.m_Destroyed)
            {
                return;
            }
            // Only this object's own components get the messages and lose their coroutines. Unity
            // also activates or deactivates the behaviours of every child in the hierarchy.
            foreach (Component c in go.m_Components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb == null)
                {
                    continue;
                }
                if (value)
                {
                    Activate(mb);
                }
                else
                {
                    Deactivate(mb);
                    StopCoroutines(mb, null);
                }
            }
        }

        internal static void SetEnabled(Behaviour b, bool value)
        {
            if (b.m_Enabled == value)
            {
                return;
            }
            b.m_Enabled = value;
            MonoBehaviour mb = b as MonoBehaviour;
            if (mb == null || mb.m_GameObject == null || !mb.m_GameObject.m_InScene || !mb.m_GameObject.m_Active || !mb.m_Awoken)
            {
                return;
            }
            if (value)
            {
                Activate(mb);
            }
            else
            {
                Deactivate(mb);
            }
        }

        static bool Runs(MonoBehaviour mb)
        {
            // Reads only the object's own active flag, so a behaviour under an inactive parent
            // still gets Start, Update and the other loop messages here. Unity does not send them
            // in that case.
            return !mb.m_Destroyed && mb.m_Enabled && mb.m_GameObject.m_Active;
        }

        // ---- destroy ----

        internal static void QueueDestroy(Object obj)
        {
            if (!s_DestroyQueue.Exists(o => ReferenceEquals(o, obj)))
            {
                s_DestroyQueue.Add(obj);
            }
        }

        // also what an OnDestroy destroys
        static void ProcessDestroys()
        {
            while (s_DestroyQueue.Count > 0)
            {
                List<Object> due = new List<Object>(s_DestroyQueue);
                s_DestroyQueue.Clear();
                foreach (Object obj in due)
                {
                    DestroyNow(obj);
                }
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.m_Destroyed)
            {
                return;
            }
            GameObject go = obj as GameObject;
            if (go != null)
            {
                if (!go.m_InScene)
                {
                    return;
                }
                List<GameObject> tree = new List<GameObject>();
                Collect(go, tree);
                foreach (GameObject g in tree)
                {
                    foreach (Component c in g.m_Components.ToArray())
                    {
                        DestroyComponent(c);
                    }
                    g.m_Destroyed = true;
                    g.m_InScene = false;
                }
                s_Objects.RemoveAll(o => o.m_Destroyed);
                go.m_Transform.SetParentKeepLocal(null);
                return;
            }
            Component comp = obj as Component;
            if (comp != null)
            {
                if (comp is Transform)
                {
                    Debug.LogError("Can't destroy Transform component of '" + comp.name + "'.");
                    return;
                }
                DestroyComponent(comp);
                comp.m_GameObject.m_Components.Remove(comp);
                return;
            }
            obj.m_Destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null && mb.m_GameObject.m_InScene)
            {
                Deactivate(mb);
                if (mb.m_Awoken)
                {
                    Messages.Call(mb, "OnDestroy");
                }
                StopCoroutines(mb, null);
                s_Behaviours.Remove(mb);
            }
            c.m_Destroyed = true;
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            Coroutine co = new Coroutine();
            co.m_Owner = owner;
            co.m_MethodName = methodName;
            co.m_Stack.Push(routine);
            s_Coroutines.Add(co);
            co.Step();
            if (co.m_Done)
            {
                s_Coroutines.Remove(co);
            }
            return co;
        }

        // methodName == null: all of the owner's
        internal static void StopCoroutines(MonoBehaviour owner, string methodName)
        {
            foreach (Coroutine co in s_Coroutines)
            {
                if (co.m_Owner == (object)owner && (methodName == null || co.m_MethodName == methodName))
                {
                    co.m_Done = true;
                }
            }
            s_Coroutines.RemoveAll(co => co.m_Done);
        }

        static void RunCoroutines()
        {
            foreach (Coroutine co in s_Coroutines.ToArray())
            {
                if (!co.m_Done)
                {
                    co.Step();
                }
            }
            s_Coroutines.RemoveAll(co => co.m_Done);
        }

        // ---- the loop ----

        static void RunStarts()
        {
            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
            {
                if (!mb.m_Started && mb.m_Awoken && Runs(mb))
                {
                    mb.m_Started = true;
                    object result = Messages.Call(mb, "Start");
                    if (result is IEnumerator)
                    {
                        mb.StartCoroutine((IEnumerator)result);
                    }
                }
            }
        }

        static void CallAll(string message)
        {
            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
            {
                if (mb.m_Started && Runs(mb))
                {
                    Messages.Call(mb, message);
                }
            }
        }

        // one frame: FixedUpdate (per fixed step due in scaled time), events (the host's input dispatch), Update,
        // coroutines, LateUpdate, then the destroys that are due
        internal static void RunFrame(Action events)
        {
            Time.s_FrameCount++;
            Time.s_DeltaTime = Time.FrameStep * Time.timeScale;
            Time.s_Time += Time.s_DeltaTime;

            while (s_FixedTime + Time.FrameStep <= Time.s_Time + 1E-06)
            {
                s_FixedTime += Time.FrameStep;
                Time.s_InFixedStep = true;
                try
                {
                    RunStarts();
                    CallAll("FixedUpdate");
                }
                finally
                {
                    Time.s_InFixedStep = false;
                }
            }

            RunStarts();
            if (events != null)
            {
                events();
            }
            CallAll("Update");
            RunCoroutines();
            CallAll("LateUpdate");
            ProcessDestroys();
        }

        // ---- types by name ----

        static Dictionary<string, Type> s_Types = new Dictionary<string, Type>();
        static bool s_AssembliesLoaded;

        // a class by full name or by name, in every loaded assembly (the game "Game", "NGUI", "tk2d" are loaded first)
        internal static Type FindType(string name)
        {
            Type found;
            if (s_Types.TryGetValue(name, out found))
            {
                return found;
            }
            if (!s_AssembliesLoaded)
            {
                s_AssembliesLoaded = true;
                foreach (string assembly in new string[] { "Game", "NGUI", "tk2d" })
                {
                    try
                    {
                        Assembly.Load(assembly);
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type t = a.GetType(name, false);
                if (t != null)
                {
                    found = t;
                    break;
                }
            }
            if (found == null)
            {
                foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
                {
                    Type[] types;
                    try
                    {
                        types = a.GetTypes();
                    }
                    catch (ReflectionTypeLoadException e)
                    {
                        types = Array.FindAll(e.Types, t => t != null);
                    }
                    foreach (Type t in types)
                    {
                        if (t.Name == name && !t.IsNested)
                        {
                            found = t;
                            break;
                        }
                    }
                    if (found != null)
                    {
                        break;
                    }
                }
            }
            s_Types[name] = found;
            return found;
        }
    }

    // finds and calls methods by name, public or private, as Unity's messages do
    internal static class Messages
    {
        static Dictionary<Type, Dictionary<string, MethodInfo>> s_NoArg = new Dictionary<Type, Dictionary<string, MethodInfo>>();

        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        static MethodInfo FindNoArg(Type type, string name)
        {
            Dictionary<string, MethodInfo> byName;
            if (!s_NoArg.TryGetValue(type, out byName))
            {
                byName = new Dictionary<string, MethodInfo>();
                s_NoArg[type] = byName;
            }
            MethodInfo m;
            if (!byName.TryGetValue(name, out m))
            {
                m = FindMethod(type, name, null);
                if (m != null && m.GetParameters().Length != 0)
                {
                    m = null;
                }
                byName[name] = m;
            }
            return m;
        }

        // the most derived method of that name: one whose single parameter takes the value, else one without parameters
        internal static MethodInfo FindMethod(Type type, string name, object value)
        {
            MethodInfo noArg = null;
            MethodInfo oneArg = null;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(Flags))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition)
                    {
                        continue;
                    }
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length == 0 && noArg == null)
                    {
                        noArg = m;
                    }
                    else if (ps.Length == 1 && oneArg == null)
                    {
                        Type pt = ps[0].ParameterType;
                        if (value != null ? pt.IsInstanceOfType(value) : !pt.IsValueType)
                        {
                            oneArg = m;
                        }
                    }
                }
                if (value != null && oneArg != null)
                {
                    return oneArg;
                }
                if (noArg != null)
                {
                    return noArg;
                }
                if (oneArg != null)
                {
                    return oneArg;
                }
            }
            return null;
        }

        // a message of the loop (Awake, Start, Update ...); the game's exception is logged, as Unity does
        internal static object Call(MonoBehaviour mb, string message)
        {
            MethodInfo m = FindNoArg(mb.GetType(), message);
            if (m == null)
            {
                return null;
            }
            return Invoke(mb, m, null);
        }

        internal static object Invoke(MonoBehaviour mb, MethodInfo m, object[] args)
        {
            try
            {
                return m.Invoke(mb, args);
            }
            catch (TargetInvocationException e)
            {
                Engine.s_Exceptions.Add(e.InnerException);
                Debug.LogException(e.InnerException);
                return null;
            }
        }

        // SendMessage: every MonoBehaviour of an active object; a returned IEnumerator runs as a coroutine
        internal static bool Send(GameObject go, string name, object value)
        {
            if (!go.m_Active || go.m_Destroyed)
            {
                return false;
            }
            bool received = false;
            foreach (Component c in go.m_Components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb == null || mb.m_Destroyed)
                {
                    continue;
                }
                MethodInfo m = FindMethod(mb.GetType(), name, value);
                if (m == null)
                {
                    continue;
                }
                received = true;
                object result = Invoke(mb, m, m.GetParameters().Length == 1 ? new object[] { value } : null);
                if (result is IEnumerator)
                {
                    mb.StartCoroutine((IEnumerator)result);
                }
            }
            return received;
        }
    }
}
