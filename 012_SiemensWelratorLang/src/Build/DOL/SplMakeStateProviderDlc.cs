/*
 * Exposes the make-state domain object provider and its domain-to-core mapping as one component.
 * Attach builds a DI container from a new Services object. TryGet and both TryGetCoreObject
 * overloads forward to the SplMakeStateProvider and SplDomainToCoreObjectSupport from that
 * container. Services resolves the make-state repository by interface and the core object support
 * by component name, caching each in a field on first read. Calls made before Attach or after
 * Detach hit a null container.
 */
namespace Siemens.Welrator.Lang.Build.DOL
{
    using Siemens.Automation.Basics;
    using Siemens.Automation.DomainObject;
    using Siemens.Automation.DomainObject.ObjectFrameLegacy;
    using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
    using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.DLCs;

    internal class SplMakeStateProviderDlc : DlcBase, IDomainObjectProvider,
                                                      IDomainToCoreObjectSupport
    {
        #region Protected methods

        protected sealed override void Attach()
        {
            base.Attach();

            // A fresh Services per Attach means lookups cached during an earlier attachment are
            // not carried over.
            m_MakeStateProvide_DiContainer = SplMakeStateProvider_DiContainer.Create(new Services(this.WorkingContext));
        }

        protected sealed override void Detach()
        {
            m_MakeStateProvide_DiContainer = null;

            base.Detach();
        }

        #endregion

        #region IDomainObjectProvider

        IDomainObject IDomainObjectProvider.TryGet(System.Type role, DomainEntityId id)
        {
            return m_MakeStateProvide_DiContainer.SplMakeStateProvider.TryGet(role, id);
        }

        #endregion

        #region IDomainToCoreObjectSupport

        Automation.ObjectFrame.ICoreObject IDomainToCoreObjectSupport.TryGetCoreObject(System.Type role, IDomainObject domainObject)
        {
            return m_MakeStateProvide_DiContainer.SplDomainToCoreObjectSupport.TryGetCoreObject(role, domainObject);
        }

        /// <summary>
        /// Same target as the overload above, but starting from the entity id alone instead of a
        /// domain object.
        /// </summary>
        Automation.ObjectFrame.ICoreObject IDomainToCoreObjectSupport.TryGetCoreObject(System.Type role, DomainEntityId id)
        {
            return m_MakeStateProvide_DiContainer.SplDomainToCoreObjectSupport.TryGetCoreObject(role, id);
        }

        #endregion

        internal class Services : DiServicesBasedOnWorkingContext,
                                  SplMakeStateProvider_DiContainer.IServices
        {
            #region Internal constructors

            internal Services(IWorkingContext workingContext)
            : base(workingContext)
            {
                // Intentionally left empty.
            }

            #endregion

            #region IServices

            public Welrator.Lang.Build.DOLInternal.ISplMakeStateRepository SplMakeStateRepository
            {
                get
                {
                    // The ?? assignment resolves once and keeps the result. A null result from the
                    // resolver is looked up again on the next read.
                    return m_SplMakeStateRepository ?? (m_SplMakeStateRepository = this.WorkingContext.DlcResolver.Get<Welrator.Lang.Build.DOLInternal.ISplMakeStateRepository>());
                }
            }

            public Welrator.Lang.Build.DOLInternal.ICoreObjectSupport CoreObjectSupport
            {
                get
                {
                    // Looked up by the name in SplMakeDependencyRepositoryDlc, so this make-state
                    // component gets its core object support from the component registered under
                    // that name.
                    return m_CoreObjectSupport ?? (m_CoreObjectSupport = this.WorkingContext.DlcResolver.Get<Welrator.Lang.Build.DOLInternal.ICoreObjectSupport>(SplMakeDependencyRepositoryDlc));
                }
            }

            #endregion

            #region Private fields

            private Welrator.Lang.Build.DOLInternal.ISplMakeStateRepository m_SplMakeStateRepository;

            private Welrator.Lang.Build.DOLInternal.ICoreObjectSupport m_CoreObjectSupport;

            #endregion
        }

        private ISplMakeStateProvider_DiContainer m_MakeStateProvide_DiContainer;

        #region Private fields

        /// <summary>
        /// Component name that Services uses to select the ICoreObjectSupport implementation.
        /// </summary>
        private const string SplMakeDependencyRepositoryDlc = @"Siemens.Welrator.Lang.Build.DOL.SplMakeDependencyRepositoryDlc";


        #endregion
    }
}
