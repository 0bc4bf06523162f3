using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.SearchReplace.BL;
using Siemens.Welrator.Safety.Editors.GlobalSearch.Interface;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Editors.GlobalSearch
{
    /// <summary>
    /// This class implements the Global Search functionality.
    /// </summary>
    internal class GlobalSearchService : AbstractDlc, ISearchDataProvider, IServiceProvider
    {
        private ISafetySearchDataProvider m_SearchDataProvider;
        private ISearchDataChangeSafetyNotificationService m_GlobalSearchSafetyNotificationService;

        /// <summary>
        /// The private constructor.
        /// </summary>
        private GlobalSearchService()
        {
        }

        /// <summary>
        /// Is called after attaching.
        /// </summary>
        protected override void OnPostAttach()
        {
            // The factory must be registered before it is resolved on the next line.
            Register<IGlobalSearchFactory, GlobalSearchFactory>();
            m_SearchDataProvider = Resolve<IGlobalSearchFactory>()
                .CreateSafetySearchDataProvider();
        }

        /// <summary>
        /// Is called before Detaching.
        /// </summary>
        protected override void OnPreDetach()
        {
            // The data provider is released first; any call into the search after detach would
            // fail on null.
            m_SearchDataProvider = null;
            
            // The notification service is created only on demand, so it may not exist yet.
            if (m_GlobalSearchSafetyNotificationService != null)
            {
                m_GlobalSearchSafetyNotificationService.UnregisterEventsByDetach();
                m_GlobalSearchSafetyNotificationService = null;
            }
        }

        /// <summary>
        /// Returns this instance on <see cref="ISearchDataProvider"/>>.
        /// </summary>
        /// <param name="serviceType">The service type.</param>
        /// <returns>This instance on <see cref="ISearchDataProvider"/> or null otherwise.</returns>
        object IServiceProvider.GetService(Type serviceType)
        {
            // Only ISearchDataProvider is served; every other request returns null.
            if (serviceType == typeof(ISearchDataProvider))
            {
                return this;
            }

            return null;
        }

        /// <summary>
        /// Returns the Browsable Type Descriptions.
        /// </summary>
        /// <returns>The browsable type descriptions.</returns>
        public IEnumerable<BrowsableTypeDescription> GetBrowsableTypeDescriptions()
        {
            return m_SearchDataProvider.GetBrowsableTypeDescriptions();
        }

        public IEnumerable<IDocument> GetUpdatableDocuments(
            IEnumerable<IBrowsable> browsables, 
            ICancellationToken cancellationToken)
        {
            // Browsables that cannot become valid FObjects are dropped before documents are built.
            return m_SearchDataProvider.GetUpdatableDocuments(GetValidFObjects(browsables)); 
        }

        /// <summary>
        /// Returns the <see cref="IField"/> for the given <paramref name="browsable"/>/<paramref name="fieldNameInDocument"/>>.
        /// </summary>
        /// <param name="browsable">The browsable.</param>
        /// <param name="fieldNameInDocument">The field name in document.</param>
        /// <param name="field">The retrieved field.</param>
        /// <returns><see cref="bool"/> indicating whether the field was retrieved successfully.</returns>
        public bool TryGetField(
            IBrowsable browsable,
            string fieldNameInDocument,
            out IField field)
        {
            // The browsable must be an ICoreObject or the cast throws. A null field result means
            // failure.
            field = m_SearchDataProvider.GetField(GetFObject((ICoreObject)browsable), fieldNameInDocument);

            return field != null;
        }

        /// <summary>
        /// Returns the model version of the documents supported by the provider.
        /// </summary>
        /// <returns>Always returns 1.0.0 because there is no plan to support more than one search version for localizations.</returns>
        Version ISearchDataProvider.GetDocumentModelVersion()
        {
            // The version is fixed at 1.0.0; changing it would change how stored documents are
            // matched.
            return new Version(1,0,0);
        }

        string ISearchDataProvider.NavigationAreaId => "DevicesNavigationArea";

        /// <summary>
        /// Returns a change notification service which notifies the global search about changes of the data.
        /// </summary>
        public ISearchDataChangeNotificationService SearchDataChangeNotificationService =>
            m_GlobalSearchSafetyNotificationService
            ?? (m_GlobalSearchSafetyNotificationService =
                    Resolve<IGlobalSearchFactory>().CreateSearchDataChangeSafetyNotificationService());

        private IFObject GetFObject(ICoreObject coreObject)
        {
            // The result of TryCreate is ignored; fObject stays null when creation fails, and
            // callers check for that.
            Resolve<IFailsafeObjectFactory>().TryCreate(coreObject, out IFObject fObject);

            return fObject;
        }

        private IEnumerable<IFObject> GetValidFObjects(IEnumerable<IBrowsable> browsables)
        {
            // ToList evaluates the list at once, so each browsable is converted only one time.
            return browsables
                .Select(t => GetFObject((ICoreObject)t))
                .Where(t => t != null && t.IsValid).ToList();
        }
    }
}
