/*
 * Hosts the make-state repository and the core object id mapping as one component built over a
 * single data container. Attach first builds the data DI container, whose services supply the
 * CorePersistence component's project context as the core context. It then builds the repository
 * container with a Services object that gives the repository the data container's access mapper.
 * The data container's CoreObjectMapper serves both ICoreObjectSupport members, and the repository
 * serves TryGet. Detach clears both fields, and every member dereferences them without a null
 * check.
 */
namespace Siemens.Welrator.Lang.Build.DOL
{
    using System;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
    using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.DLCs;
    using Siemens.Automation.Basics;
    using Siemens.Automation.DomainObject;
    using Siemens.Welrator.Lang.Build.DACPrivate;
    using Siemens.Welrator.Lang.Build.DOLInternal;
    using Siemens.Welrator.Lang.Build.DAC;

    internal class SplMakeStateRepositoryDlc : DlcBase
                                             , ISplMakeStateRepository
                                             , ICoreObjectSupport
    {
        #region Protected methods

        protected sealed override void Attach()
        {
            base.Attach();

            // The data container must exist first: Services rejects a null data container, and
            // both the mapper kept below and the repository's access mapper are drawn from it.
            var splMakeStateRepository_DataDiServices = new SplMakeStateRepository_Data_DiContainer_Service(this.WorkingContext);
            var splMakeStateRepository_DataDiContainer = SplMakeStateRepository_Data_DiContainer.Create(splMakeStateRepository_DataDiServices);
            
            var diServices = new Services(this.WorkingContext, splMakeStateRepository_DataDiContainer);
            var diContainer = SplMakeStateRepository_DiContainer.Create(diServices);
            
            // Because both fields come from one data container, id mapping and repository data
            // access rest on the same core context.
            m_CoreObjectMapper = splMakeStateRepository_DataDiContainer.CoreObjectMapper;
            m_SplMakeStateRepository = diContainer.SplMakeStateRepository;
        }

        protected sealed override void Detach()
        {
            m_CoreObjectMapper = null;
            // After this, every interface member throws until the next Attach rebuilds both
            // containers.
            m_SplMakeStateRepository = null;

            base.Detach();
        }

        #endregion

        #region ISplMakeStateRepository

        ISplMakeState ISplMakeStateRepository.TryGet(DomainEntityId domainEntityId)
        {
            return m_SplMakeStateRepository.TryGet(domainEntityId);
        }

        #endregion

        #region ICoreObjectSupport

        /// <summary>
        /// Turns id bytes into a core object, the reverse of TryGetCoreObjectId; both use the same
        /// mapper.
        /// </summary>
        ICoreObject ICoreObjectSupport.TryGetCoreObject(byte[] id)
        {
            return m_CoreObjectMapper.TryGetCoreObject(id);
        }
         
        byte[] ICoreObjectSupport.TryGetCoreObjectId(ICoreObject coreObject)
        {
            return m_CoreObjectMapper.TryGetCoreObjectId(coreObject);
        }

        #endregion

        internal class Services : DiServicesBasedOnWorkingContext
                                , SplMakeStateRepository_DiContainer.IServices
        {
            #region Internal constructors

            internal Services(IWorkingContext workingContext, ISplMakeStateRepository_Data_DiContainer diContainer_Data)
            : base(workingContext)
            {
                // A null data container fails here, at construction, instead of later on the first
                // mapper access.
                m_DiContainer_Data = diContainer_Data ?? throw new ArgumentNullException(nameof(diContainer_Data));
            }

            #endregion

            #region Private fields

            private readonly ISplMakeStateRepository_Data_DiContainer m_DiContainer_Data;

            #endregion

            #region IServices
            /// <summary>
            /// Read from the data container on each access; whether it is the same instance each
            /// time is up to that container.
            /// </summary>
            public ISplMakeStateDataAccessMapper SplMakeStateDataAccessMapper => m_DiContainer_Data.DataAccessMapper;

            #endregion
        }

        /// <summary>
        /// Supplies the data container's single dependency, the core context.
        /// </summary>
        internal class SplMakeStateRepository_Data_DiContainer_Service :  DiServicesBasedOnWorkingContext
                                                                        , SplMakeStateRepository_Data_DiContainer.IServices
        {
            #region Internal constructors
        
            internal SplMakeStateRepository_Data_DiContainer_Service(IWorkingContext workingContext)
            : base(workingContext)
            {
            }
        
            #endregion

            #region Implementation of SplMakeStateRepository_Data_DiContainer.IServices

            public Automation.ObjectFrame.ICoreContext CoreContext
            {
                get
                {
                    // Loads the CorePersistence component by name on every read and returns its
                    // project context.
                    return this.LoadDlc<ICorePersistence>("Siemens.Automation.ObjectFrame.CorePersistence").ProjectContext;
                }
            }

            #endregion
        }

        #region Private fields

        /// <summary>
        /// Set in Attach and cleared in Detach, like m_CoreObjectMapper below.
        /// </summary>
        private ISplMakeStateRepository m_SplMakeStateRepository;

        private ICoreObjectMapper m_CoreObjectMapper;

        #endregion
    }
}
