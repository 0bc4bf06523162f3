using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.Documents.DOLInternal.DocumentService;
using Siemens.Welrator.Lang.Library.SystemLibrary.DOL.NamedValueTypes;
using Siemens.Welrator.Lang.NamedValueTypes.DOLExternal.DomainObjects;
using Siemens.Welrator.Lang.SwTarget.DOLExternal.SwTarget;

namespace Siemens.Welrator.Lang.NamedValueTypes.DOLExternal.Service
{
    /// <summary>
    /// Gives the named value types declared in the documents of a program unit: for each document of the
    /// unit's document service, the named value types the software target's service looks up for it. The
    /// service is registered only for the lookup.
    /// </summary>
    public class NamedValueTypeSupport : INamedValueTypeSupport
    {
        private readonly ISplDocumentService m_DocumentService;
        private readonly INamedValueTypesServiceFactory m_NamedValueTypesServiceFactory;
        private readonly ISwTarget m_SwTarget;

        public NamedValueTypeSupport(ISplDocumentService documentService, INamedValueTypesServiceFactory namedValueTypesServiceFactory, ISwTarget swTarget)
        {
            m_DocumentService = documentService ?? throw new ArgumentNullException(nameof(documentService));
            m_NamedValueTypesServiceFactory = namedValueTypesServiceFactory ?? throw new ArgumentNullException(nameof(namedValueTypesServiceFactory));
            m_SwTarget = swTarget ?? throw new ArgumentNullException(nameof(swTarget));
        }

        /// <summary>
        /// The named value types of the unit's documents, document by document; none where the target's
        /// service offers no lookup by document.
        /// </summary>
        public IEnumerable<INamedValueType> GetNamedValues()
        {
            var namedValueTypes = new List<INamedValueType>();
            INamedValueTypesServiceCookie cookie = m_NamedValueTypesServiceFactory.CreateCookie(m_SwTarget);
            try
            {
                if (cookie.Register() is INamedValueTypesLookup lookup)
                {
                    foreach (SplDocument document in m_DocumentService.GetDocuments())
                    {
                        namedValueTypes.AddRange(lookup.GetNamedValueTypes(document.Id));
                    }
                }
            }
            finally
            {
                cookie.Unregister();
            }
            return namedValueTypes;
        }
    }
}
