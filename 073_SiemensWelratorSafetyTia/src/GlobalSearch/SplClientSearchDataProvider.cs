using System;
using System.Collections.Generic;

using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.SearchReplace.BL;
using Siemens.Welrator.PlcLanguages.GlobalSearch;
using Siemens.Welrator.PlcLanguages.GlobalSearch.Notification;
using Siemens.Welrator.Safety.Interface;

using Siemens.Welrator.Lang.Model.Blocks;
using IDocument = global::Siemens.Automation.SearchReplace.BL.IDocument;

namespace Siemens.Welrator.Safety.Tia.GlobalSearch
{
    /// <summary>
    /// Implementation of the SPL-Search data provider
    /// </summary>
    internal class SplClientSearchDataProvider : AbstractDlc, ISearchDataProvider, IServiceProvider
    {
        #region Service requests
        /// <summary>
        /// Only ISearchDataProvider is served; every other type yields null.
        /// </summary>
        object IServiceProvider.GetService(Type serviceType)
        {
            if (serviceType == typeof(ISearchDataProvider))
            {
                return this;
            }
            return null;
        }
        #endregion Service requests

        private SPLSearchDataDistributor m_SearchDataDistributor;

        /// <summary>
        /// These type names must match what the search passes in; browsables of other types are
        /// filtered out before they reach this provider.
        /// </summary>
        private readonly IEnumerable<BrowsableTypeDescription> m_BrowsableTypeList =
            new List<BrowsableTypeDescription>
            {
               // Safety Program/Safety Blocks/PL blocks/
               // OB.CyclicInterrupt.Safety
               // OB.ProgramCycle.Safety
               // OB.SynchronousCycle.Safety
               // FB.Safety
               // FC.Safety
               // OB.Safety
               new BrowsableTypeDescription($"{CodeBlockData.FullName}.OB.CyclicInterrupt.Safety", true),
               new BrowsableTypeDescription($"{CodeBlockData.FullName}.OB.ProgramCycle.Safety", true),
               new BrowsableTypeDescription($"{CodeBlockData.FullName}.OB.SynchronousCycle.Safety", true),
               new BrowsableTypeDescription($"{CodeBlockData.FullName}.FB.Safety", true),
               new BrowsableTypeDescription($"{CodeBlockData.FullName}.FC.Safety", true),
               new BrowsableTypeDescription($"{CodeBlockData.FullName}.OB.Safety", true),

               // Safety/Safety Blocks/PL blocks/DB.Safety/
               new BrowsableTypeDescription($"{DataBlockData.FullName}.DB.Safety", true)
            };

        private SplClientSearchDataProvider()
        {
        }

        /// <summary>
        /// OnPostAttach is called directly after the DLC was attached, so the corresponding owner is ready for use.
        /// </summary>
        protected override void OnPostAttach()
        {
            Register<ICorePersistence>(Dlcs.CorePersistence);
            // The distributor needs the core persistence, so it can only be built after
            // registration in this method and is null before attach.
            m_SearchDataDistributor = new SPLSearchDataDistributor(Resolve<ICorePersistence>(), m_BrowsableTypeList);
        }

        /// <summary>
        /// Returns all documents for the given SPL blocks of type CodeBlock or DataBlock
        /// </summary>
        /// <param name="browsables">the SPL blocks</param>
        /// <param name="cancellationToken">the cancellation token so consumer can cancel the query</param>
        /// <returns>the documents</returns>
        public IEnumerable<IDocument> GetUpdatableDocuments(IEnumerable<IBrowsable> browsables,
            ICancellationToken cancellationToken)
        {
            // Lazily evaluated: no document is built until the caller enumerates, and each one
            // honours the cancellation token then.
            foreach (IBrowsable browsable in browsables)
            {
                yield return SearchProviderFactory.CreateSplObjectSearchProvider(browsable).GetDocument(cancellationToken);
            }
        }

        public bool TryGetField(IBrowsable browsable, string fieldNameInDocument, out IField field)
        {
            // Passes null for the third argument of the factory's TryGetField.
            return SearchProviderFactory.TryGetField(browsable, fieldNameInDocument, null, out field);
        }

        /// <summary>
        /// Returns the notification distributor by reference so it can be shared with the main client
        /// </summary>
        public ISearchDataChangeNotificationService SearchDataChangeNotificationService => m_SearchDataDistributor;

        /// <summary>
        /// Provides information about all the browsable types the SPL search is interested in. This is relevant to make sure that all other
        /// browsable types the provider is not interested in are filtered already before they are handed over to the SPL search data provider.
        /// </summary>
        /// <returns>A list of {<see cref="BrowsableTypeDescription"/>} with browsable type information</returns>
        public IEnumerable<BrowsableTypeDescription> GetBrowsableTypeDescriptions()
        {
            return m_BrowsableTypeList;
        }

        /// <summary>
        /// Provides the document model version number so it can be checked whether the cached documents loaded from disk are still valid with the new document model implementation.
        /// </summary>
        /// <remarks>
        /// Be sure to increase the number in case of any modifications to classes used in documents of the SPL search.
        /// </remarks>
        /// <returns>The current document model version</returns>
        public Version GetDocumentModelVersion()
        {
            return SearchProviderFactory.GetDocumentModelVersion();
        }

        /// <summary>
        /// Search hits from this provider are navigated in the devices navigation area.
        /// </summary>
        string ISearchDataProvider.NavigationAreaId => "DevicesNavigationArea";
    }
}
