// Stand-in for the Unity engine: UnityEngine.Coroutine, a running coroutine (a stack of nested IEnumerators
// stepped once per frame by EngineLoop; yielding it from another coroutine waits for it to finish).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_Owner;
        internal IEnumerator m_Routine;
        internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal bool m_Done;
        internal int m_ResumeFrame;
        internal double m_ResumeTime;
        internal Coroutine m_WaitFor;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_Owner = owner;
            m_Routine = routine;
            m_Stack.Push(routine);
        }

        internal bool ReadyToResume()
        {
            if (m_Done)
                return false;
            if (Time.frameCount < m_ResumeFrame || Time.s_Time < m_ResumeTime)
                return false;
            if (m_WaitFor != null && !m_WaitFor.m_Done)
                return false;
            m_WaitFor = null;
            return true;
        }

        // Runs the coroutine up to its next yield (nested enumerators start at once, as in Unity).
        internal void Advance()
        {
            while (!m_Done)
            {
                IEnumerator top = m_Stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    m_Done = true;
                    return;
                }
                if (!more)
                {
                    m_Stack.Pop();
                    if (m_Stack.Count == 0)
                        m_Done = true;
                    continue;
                }
                object current = top.Current;
                m_ResumeFrame = Time.frameCount + 1;
                if (current is WaitForSeconds wait)
                {
                    m_ResumeTime = Time.s_Time + wait.m_Seconds;
                    return;
                }
                if (current is IEnumerator nested)
                {
                    m_Stack.Push(nested);
                    continue;
                }
                if (current is Coroutine other)
                {
                    if (other.m_Done)
                        continue;
                    m_WaitFor = other;
                    return;
                }
                return;
            }
        }
    }
}
