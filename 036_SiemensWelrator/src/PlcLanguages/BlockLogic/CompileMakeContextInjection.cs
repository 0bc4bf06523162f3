using Siemens.Automation.ObjectFrame;
using System;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Provide context injection for compile/make contexts (e.g. in targets)
    /// </summary>
    public static class CompileMakeContextInjection
    {
        /// <summary>
        /// Store a context object for the specified element. Optionally, the context is removed
        /// after the context is accessed the <see cref="RetrieveContext{T1}"/> or <see cref="TryRetrieveContext{T1}(ICoreObject, out T1)"/>
        /// the first time.
        /// </summary>
        /// <typeparam name="T1">Type of the context</typeparam>
        /// <param name="contextObject">Context object (typically an element).</param>
        /// <param name="context">Context data to save.</param>
        /// <param name="autoRemoveOnRetrieval">Remove the context automatically when retrieved the first time.</param>
        /// <returns>An object to allow an explicit removal of the context data.</returns>
        public static IDisposable StoreContext<T1>(ICoreObject contextObject, T1 context, bool autoRemoveOnRetrieval = false)
            where T1 : IMakeCompileContextBase
        {
            // The store is keyed by the element and by the exact type T1 given here. A second
            // store of the same T1 for the same element throws, because the inner dictionary uses
            // Add. Dispose the returned object to remove the entry again.
            return s_Store.StoreContext(contextObject, context, autoRemoveOnRetrieval);
        }

        /// <summary>
        /// Retrieves a context for the specified object. The result will be false if there is no context with the
        /// specified type or if the <paramref name="contextObject"/> is null.
        /// </summary>
        /// <typeparam name="T1">Type of the context.</typeparam>
        /// <param name="contextObject">Context object (typically an element).</param>
        /// <param name="context">Saved context.</param>
        /// <returns>True if the context has been retrieved successfully.</returns>
        public static bool TryRetrieveContext<T1>(ICoreObject contextObject, out T1 context)
            where T1 : IMakeCompileContextBase
        {
            // The lookup uses the exact type T1. A context stored under a derived type is not
            // found through its base type.
            return s_Store.TryRetrieveContext(contextObject, out context);
        }

        /// <summary>
        /// Retrieves a context for the specified object. If there does not exist any context with the
        /// specified type, the default value is returned.
        /// </summary>
        /// <typeparam name="T1">Type of the context.</typeparam>
        /// <param name="contextObject">Context object (typically an element).</param>
        /// <returns></returns>
        public static T1 RetrieveContext<T1>(ICoreObject contextObject)
            where T1 : IMakeCompileContextBase
        {
            // When the entry is missing, this returns default(T1), which is null for reference
            // types. Callers cannot tell a missing entry from a stored null.
            return s_Store.RetrieveContext<ICoreObject, T1>(contextObject);
        }
        /// <summary>
        /// Do a type specific implementation
        /// </summary>
        static CompileMakeContextInjection()
        {
            // There is one static store for all callers, so entries outlive any single compile run
            // until they are disposed or auto-removed. Nothing in the shown store takes a lock.
            s_Store = new ContextInjectionImpl<IMakeCompileContextBase>();
        }
        private static readonly ContextInjectionImpl<IMakeCompileContextBase> s_Store;
    }
}
