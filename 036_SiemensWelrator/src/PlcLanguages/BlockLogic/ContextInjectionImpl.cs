using Siemens.Automation.Basics.Collections.Generic;
using System;
using System.Threading;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Wrap one dictionary per type
    /// </summary>
    internal sealed class ContextInjectionImpl<T0> where T0 : class
    {
        /// <summary>
        /// Store a context object for the specified element. Optionally, the context is removed
        /// after the context is accessed the <see cref="RetrieveContext{T1, T2}"/> or <see cref="TryRetrieveContext{T1, T2}"/>
        /// the first time.
        /// </summary>
        /// <typeparam name="T1">Type of the context</typeparam>
        /// <typeparam name="T2">Derived of the context</typeparam>
        /// <param name="contextObject">Context object (typically an element).</param>
        /// <param name="context">Context data to save.</param>
        /// <param name="autoRemoveOnRetrieval">Remove the context automatically when retrieved the first time.</param>
        /// <returns>An object to allow an explicit removal of the context data.</returns>
        internal IDisposable StoreContext<T1, T2>(T1 contextObject, T2 context, bool autoRemoveOnRetrieval = false)
            where T1 : class
            where T2 : T0
        {
            // This holds one inner dictionary per element, created on first use. The inner
            // dictionary is keyed by the static type T2, not by the runtime type of context.
            PEDictionary<Type, object> entry;
            if (!m_ContextTypeDict.TryGetValue(contextObject, out entry))
            {
                entry = new PEDictionary<Type, object>();
                m_ContextTypeDict[contextObject] = entry;
            }
            // Auto-remove entries are wrapped, so retrieval can tell them apart from plain values.
            // Using Add means a duplicate type for the same element fails instead of overwriting.
            object stored = autoRemoveOnRetrieval ? new AutoRemoveContextEntry(context) : (object)context;
            entry.Add(typeof(T2), stored);
            // The handle removes only this type for this element. When it was the last type, the
            // whole element entry is removed.
            return new DisposeContextEntry(contextObject, typeof(T2), (o, t) => RemoveContext(o, t, stored));
        }

        /// <summary>
        /// Retrieves a context for the specified object. The result will be false if there is no context with the
        /// specified type or if the <paramref name="contextObject"/> is null.
        /// </summary>
        /// <typeparam name="T1">Type of the context.</typeparam>
        /// <typeparam name="T2">Derived of the context</typeparam>
        /// <param name="contextObject">Context object (typically an element).</param>
        /// <param name="context">Saved context.</param>
        /// <returns>True if the context has been retrieved successfully.</returns>
        internal bool TryRetrieveContext<T1,T2>(T1 contextObject, out T2 context)
            where T1 : class
            where T2 : T0
        {
            PEDictionary<Type, object> entry;
            if (!m_ContextTypeDict.TryGetValue(contextObject, out entry))
            {
                context = default(T2);
                return false;
            }

            object obj;
            if (!entry.TryGetValue(typeof(T2), out obj))
            {
                context = default(T2);
                return false;
            }

            // A wrapped entry is handed out only once. Its type key is removed on this read, but
            // an emptied inner dictionary stays under the element.
            if (obj is AutoRemoveContextEntry)
            {
                entry.Remove(typeof(T2));
                context = (T2)((AutoRemoveContextEntry)obj).Context;
            }
            else
            {
                context = (T2)obj;
            }

            return true;
        }



        /// <summary>
        /// Retrieves a context for the specified object. If there does not exist any context with the
        /// specified type, the default value is returned.
        /// </summary>
        /// <typeparam name="T1">Type of the context.</typeparam>
        /// <typeparam name="T2">Derived of the context</typeparam>
        /// <param name="contextObject">Context object (typically an element).</param>
        /// <returns></returns>
        public T2 RetrieveContext<T1,T2>(T1 contextObject)
            where T1 : class
            where T2 : T0
        {
            PEDictionary<Type, object> entry;
            if (!m_ContextTypeDict.TryGetValue(contextObject, out entry))
            {
                return default(T2);
            }

            object obj;
            if (!entry.TryGetValue(typeof(T2), out obj))
            {
                return default(T2);
            }

            // This matches the one-shot removal in TryRetrieveContext. A second call for the same
            // type returns the default value.
            if (obj is AutoRemoveContextEntry)
            {
                entry.Remove(typeof(T2));
                return (T2)((AutoRemoveContextEntry)obj).Context;
            }
            else
            {
                return (T2)obj;
            }
        }

        /// <summary>
        /// This checks for presence without unwrapping the value or consuming it, so auto-remove
        /// entries stay in place.
        /// </summary>
        internal bool IsContextRegistered<T1,T2>(T1 contextObject)
            where T1 : class
            where T2 : T0
        {
            PEDictionary<Type, object> entry;
            if (!m_ContextTypeDict.TryGetValue(contextObject, out entry))
            {
                return false;
            }
            return entry.ContainsKey(typeof (T2));
        }
        /// <summary>
        /// The context dictionary per type: key = element, value is a dictionary keyed by context type
        /// to the actual context
        /// </summary>
        private readonly PEDictionary<object, PEDictionary<Type, object>> m_ContextTypeDict = new PEDictionary<object, PEDictionary<Type, object>>();

        /// <summary>
        /// Entry for the context type
        /// </summary>
        private sealed class DisposeContextEntry : IDisposable
        {
            private Action<object, Type> m_ReturnAction;
            private readonly Type m_Type;
            private readonly object m_ContextObject;

            public DisposeContextEntry(object contextObject, Type type, Action<object, Type> returnAction)
            {
                m_ReturnAction = returnAction;
                m_Type = type;
                m_ContextObject = contextObject;
            }

            void IDisposable.Dispose()
            {
                // The swap to null makes Dispose run the removal at most once, even when Dispose
                // is called repeatedly or from two threads.
                var returnAction = Interlocked.Exchange(ref m_ReturnAction, null);
                if (returnAction == null)
                {
                    return;
                }

                returnAction(m_ContextObject, m_Type);
            }
        }

        /// <summary>
        /// Wraps a context value, to be, used with the autoRemoveOnRetrieval flag.
        /// </summary>
        private sealed class AutoRemoveContextEntry
        {
            public AutoRemoveContextEntry(object context)
            {
                this.Context = context;
            }
            public object Context { get; private set; }
        }

        /// <summary>
        /// Remove the context data for the specified object
        /// </summary>
        /// <param name="contextObject">Context object (typically an element).</param>
        /// <param name="type">Type of the context.</param>
        private void RemoveContext(object contextObject, Type type)
        {
            PEDictionary<Type, object> entry;
            if (!m_ContextTypeDict.TryGetValue(contextObject, out entry))
            {
                // This is reached when the element entry is already gone, for example after a
                // disposed handle's last type was removed some other way.
                return;
            }
            // When the last type goes, the whole element key is dropped, so elements with no
            // context are not kept alive.
            if (1 == entry.Count && entry.ContainsKey(type))
            {
                m_ContextTypeDict.Remove(contextObject);
                return;
            }

            // If an auto-remove entry was already taken out on retrieval, removing it again does
            // nothing.
            entry.Remove(type);
            if (0 == entry.Count)
            {
                m_ContextTypeDict.Remove(contextObject);
            }
        }

        /// <summary>
        /// Remove the context data only while the stored value is still the one owned by the handle.
        /// </summary>
        private void RemoveContext(object contextObject, Type type, object stored)
        {
            PEDictionary<Type, object> entry;
            object current;
            if (m_ContextTypeDict.TryGetValue(contextObject, out entry) && entry.TryGetValue(type, out current) && !ReferenceEquals(current, stored))
            {
                return;
            }
            RemoveContext(contextObject, type);
        }
    }
}
