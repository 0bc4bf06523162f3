namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    using System;
    using System.Collections.Generic;
    using Siemens.Automation.ObjectFrame;

    /// <summary>
    /// A scope in which the block created from one version of a library element (its version id and
    /// original part name) is initialized by the library service: while the scope is open, the
    /// creation of such a block hands it to the scope's initialization. Scopes are per thread; the
    /// innermost matching one wins. The context the block is created in is kept with the scope.
    /// </summary>
    internal sealed class PlcLibraryServiceCreateInitialization : IDisposable
    {
        [ThreadStatic]
        private static List<PlcLibraryServiceCreateInitialization> t_ActiveScopes;

        private readonly Guid m_VersionId;
        private readonly string m_OriginalPartName;
        private readonly Action<ICoreObject> m_InitializeCreated;

        public PlcLibraryServiceCreateInitialization(object contextId, Guid versionId, string originalPartName, Action<ICoreObject> initializeCreated)
        {
            ContextId = contextId;
            m_VersionId = versionId;
            m_OriginalPartName = originalPartName;
            m_InitializeCreated = initializeCreated ?? throw new ArgumentNullException(nameof(initializeCreated));
            (t_ActiveScopes ?? (t_ActiveScopes = new List<PlcLibraryServiceCreateInitialization>())).Add(this);
        }

        /// <summary>The id of the context the block is created in.</summary>
        public object ContextId { get; }

        public void Dispose()
        {
            t_ActiveScopes?.Remove(this);
        }

        /// <summary>
        /// Called when a block of the version and part name was created: the innermost open scope
        /// for them initializes it; without one nothing happens.
        /// </summary>
        public static void ProcessCreateInitialization(ICoreObject created, Guid versionId, string originalPartName)
        {
            if (t_ActiveScopes == null)
            {
                return;
            }

            for (int index = t_ActiveScopes.Count - 1; index >= 0; index--)
            {
                PlcLibraryServiceCreateInitialization scope = t_ActiveScopes[index];
                if (scope.m_VersionId == versionId && string.Equals(scope.m_OriginalPartName, originalPartName, StringComparison.Ordinal))
                {
                    scope.m_InitializeCreated(created);
                    return;
                }
            }
        }
    }
}
