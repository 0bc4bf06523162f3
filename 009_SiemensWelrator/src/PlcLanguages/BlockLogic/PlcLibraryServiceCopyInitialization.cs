namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    using System;
    using System.Collections.Generic;
    using Siemens.Automation.ObjectFrame;

    /// <summary>
    /// A scope in which the copy of one library object into one context is initialized by the
    /// library service: while the scope is open, the copy hook of the blocks hands each copy of the
    /// source made in the context to the scope's initialization (e.g. to link it to the library
    /// element it derives from). Scopes are per thread; the innermost matching one wins.
    /// </summary>
    internal sealed class PlcLibraryServiceCopyInitialization : IDisposable
    {
        [ThreadStatic]
        private static List<PlcLibraryServiceCopyInitialization> t_ActiveScopes;

        private readonly object m_ContextId;
        private readonly ObjectId m_SourceId;
        private readonly Action<ICoreObject> m_InitializeCopy;

        public PlcLibraryServiceCopyInitialization(object contextId, ObjectId sourceId, Action<ICoreObject> initializeCopy)
        {
            m_ContextId = contextId;
            m_SourceId = sourceId;
            m_InitializeCopy = initializeCopy ?? throw new ArgumentNullException(nameof(initializeCopy));
            (t_ActiveScopes ?? (t_ActiveScopes = new List<PlcLibraryServiceCopyInitialization>())).Add(this);
        }

        public void Dispose()
        {
            t_ActiveScopes?.Remove(this);
        }

        /// <summary>
        /// Called by the copy hook for a copy of the source in the context: the innermost open
        /// scope for that source and context initializes the copy; without one nothing happens.
        /// </summary>
        public static void ProcessCopyInitialization(object contextId, ObjectId sourceId, ICoreObject copy)
        {
            if (t_ActiveScopes == null)
            {
                return;
            }

            for (int index = t_ActiveScopes.Count - 1; index >= 0; index--)
            {
                PlcLibraryServiceCopyInitialization scope = t_ActiveScopes[index];
                if (scope.m_SourceId == sourceId && Equals(scope.m_ContextId, contextId))
                {
                    scope.m_InitializeCopy(copy);
                    return;
                }
            }
        }
    }
}
