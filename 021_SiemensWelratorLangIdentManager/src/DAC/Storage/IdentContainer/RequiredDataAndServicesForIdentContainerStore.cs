/*
 * Bundles the stored and current context object namespaces with the part mapping for the ident
 * container payload writers.
 */
using Siemens.Welrator.Lang.IdentManager.DAC.Storage.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Workflow.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLInternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.Utilities.Xml;
using System;

namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage.IdentContainer
{
    internal class RequiredDataAndServicesForIdentContainerStore : IRequiredDataAndServicesForIdentContainerStore
    {
        public string StoredNamespaceOfContext { get; }
        public string CurrentNamespaceOfContext { get; }
        public IPartMapping PartMapping { get; }

        internal RequiredDataAndServicesForIdentContainerStore(string storedNamespace, string currentNamespace, IPartMapping partMapping)
        {
            // Only the part mapping is required. The namespaces are stored as given and may be
            // null or empty.
            PartMapping = partMapping ?? throw new ArgumentNullException(nameof(partMapping));
            StoredNamespaceOfContext = storedNamespace;
            CurrentNamespaceOfContext = currentNamespace;
        }
    }
}
