/*
 * Hosts CoreToSplDomainObjectSupport as a loadable component. Attach builds its DI container from
 * a Services object bound to the working context, and Descriptions and TryGetDomainObject pass
 * straight through to the support in that container. Detach drops the container, so calling either
 * member before Attach or after Detach dereferences null and throws NullReferenceException.
 * Services looks each dependency up through the working context's DlcResolver: the two providers
 * by component name, the factory and the core object support by interface.
 */
namespace Siemens.Welrator.Lang.Build.DOL
{
    using Siemens.Automation.Basics;
    using Siemens.Automation.DomainObject;
    using Siemens.Welrator.Lang.Build.DOLInternal;
    using Siemens.Automation.DomainObject.ObjectFrameLegacy;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
    using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.DLCs;
    using System.Collections.Generic;

    internal class CoreToSplDomainObjectSupportDlc : DlcBase, ICoreToDomainObjectSupport
    {
        #region Protected methods

        protected sealed override void Attach()
        {
            base.Attach();

            // Each Attach creates a fresh Services and container, so nothing from an earlier
            // attachment is reused.
            m_CoreToSplDomainObjectSupportDiContainer = CoreToSplDomainObjectSupport_DiContainer.Create(new Services(this.WorkingContext));
        }

        protected sealed override void Detach()
        {
            // Cleared before the base detaches; from here until the next Attach, both forwarding
            // members throw on the null container.
            m_CoreToSplDomainObjectSupportDiContainer = null;

            base.Detach();
        }

        #endregion
        #region ICoreToDomainObjectSupport

        public IEnumerable<ICoreToDomainObjectDescription> Descriptions 
        {
            get 
            { 
                return m_CoreToSplDomainObjectSupportDiContainer.CoreToSplDomainObjectSupport.Descriptions; 
            } 
        }

        public IDomainObject TryGetDomainObject(System.Type role, ICoreObject coreObject)
        {
            return m_CoreToSplDomainObjectSupportDiContainer.CoreToSplDomainObjectSupport.TryGetDomainObject(role, coreObject);
        }

        #endregion

        /// <summary>
        /// Nothing is cached here, so each property read repeats the resolver lookup and returns
        /// whatever the resolver gives at that moment.
        /// </summary>
        internal class Services : DiServicesBasedOnWorkingContext,
                                  CoreToSplDomainObjectSupport_DiContainer.IServices
        {
            #region Internal constructors

            internal Services(IWorkingContext workingContext)
            : base(workingContext)
            {
                // Intentionally left empty.
            }

            #endregion

            #region IServices

            public IDomainObjectProvider SplMakeStateProvider
            {
                get
                {
                    // Resolved under the same name that CoreToSplDomainObjectSupport writes into
                    // each domain entity id it builds.
                    return this.WorkingContext.DlcResolver.Get<IDomainObjectProvider>(@"Siemens.Welrator.Lang.Build.DOL.SplMakeStateProviderDlc");
                }
            }

            public IDomainObjectProvider SplMakeDependencyProvider
            {
                get
                {
                    return this.WorkingContext.DlcResolver.Get<IDomainObjectProvider>(@"Siemens.Welrator.Lang.Build.DOL.SplMakeDependencyProviderDlc");
                }
            }

            public IDomainEntityIdFactory DomainEntityIdFactory
            {
                get
                {
                    return this.WorkingContext.DlcResolver.Get<IDomainEntityIdFactory>();
                }
            }

            public ICoreObjectSupport CoreObjectSupport
            {
                get
                {
                    return this.WorkingContext.DlcResolver.Get<ICoreObjectSupport>();
                }
            }
            #endregion
        }

        /// <summary>
        /// Non-null only between Attach and Detach.
        /// </summary>
        private ICoreToSplDomainObjectSupport_DiContainer m_CoreToSplDomainObjectSupportDiContainer;
    }
}
