/*
 * Exposes the make-dependency domain object provider and its domain-to-core mapping as one
 * component. Attach builds a DI container from a new Services object. TryGet and both
 * TryGetCoreObject overloads forward to the SplMakeDependencyProvider and
 * SplDomainToCoreObjectSupport from that container. Services resolves the dependency repository by
 * interface and the core object support by component name, caching each in a field on first read.
 * Calls made outside the Attach to Detach span hit a null container.
 */
namespace Siemens.Welrator.Lang.Build.DOL
{
    using Siemens.Automation.Basics;
    using Siemens.Automation.DomainObject;
    using Siemens.Automation.DomainObject.ObjectFrameLegacy;
    using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
    using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.DLCs;

    internal class SplMakeDependencyProviderDlc : DlcBase, 
        IDomainObjectProvider,
        IDomainToCoreObjectSupport
    {

        #region Protected methods

        protected sealed override void Attach()
        {
            base.Attach();

            // A fresh Services per Attach means lookups cached during an earlier attachment are
            // not carried over.
            m_MakeDependencyProvide_DiContainer = SplMakeDependencyProvider_DiContainer.Create(new Services(this.WorkingContext));
        }

        protected sealed override void Detach()
        {
            m_MakeDependencyProvide_DiContainer = null;

            base.Detach();
        }

        #endregion

        #region IDomainObjectProvider

        IDomainObject IDomainObjectProvider.TryGet(System.Type role, DomainEntityId domainEntityId)
        {
            return m_MakeDependencyProvide_DiContainer.SplMakeDependencyProvider.TryGet(role, domainEntityId);
        }

        #endregion

        #region IDomainToCoreObjectSupport

        /// <summary>
        /// Two overloads: one starts from a domain object already in hand, the other from its
        /// entity id alone. Both go to the same domain-to-core support.
        /// </summary>
        Automation.ObjectFrame.ICoreObject IDomainToCoreObjectSupport.TryGetCoreObject(System.Type role, IDomainObject domainObject)
        {
            return m_MakeDependencyProvide_DiContainer.SplDomainToCoreObjectSupport.TryGetCoreObject(role, domainObject);
        }

        Automation.ObjectFrame.ICoreObject IDomainToCoreObjectSupport.TryGetCoreObject(System.Type role, DomainEntityId domainEntityId)
        {
            return m_MakeDependencyProvide_DiContainer.SplDomainToCoreObjectSupport.TryGetCoreObject(role, domainEntityId);
        }

        #endregion

        internal class Services : DiServicesBasedOnWorkingContext
                                , SplMakeDependencyProvider_DiContainer.IServices
        {
            #region Internal constructors

            internal Services(IWorkingContext workingContext)
            : base(workingContext)
            {
                // Intentionally left empty.
            }

            #endregion

            #region IServices

            public Welrator.Lang.Build.DOLInternal.ISplMakeDependencyRepository SplMakeDependencyRepository
            {
                get
                {
                    // The ?? assignment resolves once and keeps the result. If the resolver
                    // returns null, the lookup simply runs again on the next read.
                    return m_SplMakeDependencyRepository ?? (m_SplMakeDependencyRepository = this.WorkingContext.DlcResolver.Get<Welrator.Lang.Build.DOLInternal.ISplMakeDependencyRepository>());
                }
            }

            public Welrator.Lang.Build.DOLInternal.ICoreObjectSupport CoreObjectSupport
            {
                get
                {
                    // Looked up by the name in SplMakeDependencyRepositoryDlc, not by interface
                    // alone, so the id mapping comes from the component registered under that
                    // name. It is cached the same way as the repository above.
                    return m_CoreObjectSupport ?? (m_CoreObjectSupport = this.WorkingContext.DlcResolver.Get<Welrator.Lang.Build.DOLInternal.ICoreObjectSupport>(SplMakeDependencyRepositoryDlc));
                }
            }

            #endregion

            #region Private fields

            private Welrator.Lang.Build.DOLInternal.ISplMakeDependencyRepository m_SplMakeDependencyRepository;

            private Welrator.Lang.Build.DOLInternal.ICoreObjectSupport m_CoreObjectSupport;

            #endregion
        }

        private ISplMakeDependencyProvider_DiContainer m_MakeDependencyProvide_DiContainer;

        #region Private fields

        /// <summary>
        /// Component name that Services uses to select a specific ICoreObjectSupport
        /// implementation.
        /// </summary>
        private const string SplMakeDependencyRepositoryDlc = @"Siemens.Welrator.Lang.Build.DOL.SplMakeDependencyRepositoryDlc";


        #endregion
    }
}
