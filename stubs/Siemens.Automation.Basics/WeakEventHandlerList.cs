// Stand-in for the host framework: Siemens.Automation.Basics class WeakEventHandlerList, event handlers held without
// keeping their targets alive: a handler whose target was collected is dropped, the others are called in the order
// they were added.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Siemens.Automation.Basics
{
    public class WeakEventHandlerList<TEventArgs> where TEventArgs : EventArgs
    {
        private readonly List<Entry> m_Entries = new List<Entry>();

        public void Add(EventHandler<TEventArgs> handler)
        {
            if (handler == null)
            {
                return;
            }
            lock (m_Entries)
            {
                foreach (Delegate single in handler.GetInvocationList())
                {
                    m_Entries.Add(new Entry(single));
                }
            }
        }

        public void Remove(EventHandler<TEventArgs> handler)
        {
            if (handler == null)
            {
                return;
            }
            lock (m_Entries)
            {
                foreach (Delegate single in handler.GetInvocationList())
                {
                    m_Entries.RemoveAll(entry => entry.Is(single));
                }
            }
        }

        public void Invoke(object sender, TEventArgs e)
        {
            List<Entry> entries;
            lock (m_Entries)
            {
                m_Entries.RemoveAll(entry => !entry.IsAlive);
                entries = new List<Entry>(m_Entries);
            }
            foreach (Entry entry in entries)
            {
                entry.Invoke(sender, e);
            }
        }

        private sealed class Entry
        {
            private readonly WeakReference m_Target;
            private readonly MethodInfo m_Method;

            public Entry(Delegate handler)
            {
                m_Target = handler.Target == null ? null : new WeakReference(handler.Target);
                m_Method = handler.Method;
            }

            public bool IsAlive
            {
                get { return m_Target == null || m_Target.IsAlive; }
            }

            public bool Is(Delegate handler)
            {
                return m_Method == handler.Method && (m_Target == null ? handler.Target == null : ReferenceEquals(m_Target.Target, handler.Target));
            }

            public void Invoke(object sender, TEventArgs e)
            {
                object target = m_Target?.Target;
                if (m_Target != null && target == null)
                {
                    return;
                }
                m_Method.Invoke(target, new object[] { sender, e });
            }
        }
    }
}
