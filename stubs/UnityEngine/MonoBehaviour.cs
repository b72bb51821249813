// Stand-in for UnityEngine.MonoBehaviour and its coroutines (Coroutine, YieldInstruction, WaitForSeconds).
// The loop (Engine.cs) calls Awake, OnEnable, Start (also IEnumerator Start), FixedUpdate, Update, LateUpdate,
// OnDisable and OnDestroy by name. A coroutine may yield null (next frame), WaitForSeconds (scaled time), a WWW
// (the next frame: the request is already done), or an IEnumerator (run nested).
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool m_Awoken;
        internal bool m_OnEnableSent;
        internal bool m_Started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Engine.StartCoroutine(this, routine, null);
        }

        // by method name (any visibility), with or without its one argument; StopCoroutine(name) stops these
        public Coroutine StartCoroutine(string methodName)
        {
            return StartCoroutine(methodName, null);
        }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo method = Messages.FindMethod(GetType(), methodName, value);
            if (method == null)
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            object[] args = method.GetParameters().Length == 1 ? new object[] { value } : null;
            IEnumerator routine = method.Invoke(this, args) as IEnumerator;
            if (routine == null)
            {
                return null;
            }
            return Engine.StartCoroutine(this, routine, methodName);
        }

        public void StopCoroutine(string methodName)
        {
            Engine.StopCoroutines(this, methodName);
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;

        public WaitForSeconds(float seconds)
        {
            m_Seconds = seconds;
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_Owner;
        internal string m_MethodName;
        internal Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal bool m_Done;
        // what the last yield waits for: the next frame, and for a WaitForSeconds its time too
        int m_ResumeFrame;
        double m_ResumeTime;

        internal Coroutine()
        {
        }

        // runs the routine until it waits or ends
        internal void Step()
        {
            while (!m_Done)
            {
                if (Time.frameCount < m_ResumeFrame || Time.s_Time < m_ResumeTime - 1E-09)
                {
                    return;
                }
                IEnumerator top = m_Stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (System.Exception e)
                {
                    Engine.s_Exceptions.Add(e);
                    Debug.LogException(e);
                    m_Done = true;
                    break;
                }
                if (!more)
                {
                    m_Stack.Pop();
                    if (m_Stack.Count == 0)
                    {
                        m_Done = true;
                    }
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator)
                {
                    m_Stack.Push((IEnumerator)current);
                    continue;
                }
                m_ResumeFrame = Time.frameCount + 1;
                m_ResumeTime = current is WaitForSeconds ? Time.s_Time + ((WaitForSeconds)current).m_Seconds : 0;
            }
        }
    }
}
