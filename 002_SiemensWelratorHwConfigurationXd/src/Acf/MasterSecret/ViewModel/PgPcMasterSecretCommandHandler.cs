/*
 * Builds the property container that the master-secret view uses for a PG/PC CPU. The constructor
 * resolves the master-secret facade for this CPU through the working context's resolver.
 * GetProperties fetches the requested properties from the property facade and keeps that container
 * in a field. It then returns a new ConfigPropertyContainer holding those adapters plus the
 * UsesOnlyOMSoverTLSCommunications adapter read from the CPU's configuration object.
 */
namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.MasterSecret.ViewModel
{
    using System.Collections.Generic;
    using Siemens.Automation.Basics;
    using Siemens.Automation.Basics.DataBinding;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
    using Siemens.Welrator.HwConfiguration.Basics.Utilities;
    using Siemens.Welrator.HwConfiguration.BasicsPure.DG.SecurityPlus.MasterSecret;
    using Siemens.Welrator.HwConfiguration.BasicsPure.Infra;
    using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.OmsCommunication.DomainLogic;
    using Siemens.Welrator.HwConfiguration.XddBusinessLogic.MasterSecret;

    /// <summary>
    /// This class is PG/PC Master Secret handler.
    /// </summary>
    internal partial class PgPcMasterSecretCommandHandler : IMasterSecretCommonCommandHandler
    {
        /// <summary>
        /// The working context
        /// </summary>
        private IWorkingContext m_WorkingContext;

        private readonly ICoreObject m_CpuCoreObject;
        private readonly IHwcnMasterSecretFacade m_HwcnMasterSecretFacade;
        /// <summary>
        /// Holds the container from the last property query. Each GetProperties call replaces it.
        /// </summary>
        private IPropertyContainer m_BlPropertyContainer;

        internal PgPcMasterSecretCommandHandler(ICoreObject cpuCoreObject, IWorkingContext workingContext)
        {
            m_CpuCoreObject = cpuCoreObject;
            m_WorkingContext = workingContext;
            m_HwcnMasterSecretFacade = m_WorkingContext.DlcResolver
                .Get<IHwcnMasterSecretFacadeFactory>()
                .Create(m_CpuCoreObject);
        }

        /// <summary>
        /// Gets the properties.
        /// </summary>
        /// <param name="adapterNames">The adapter names.</param>
        /// <returns>Returns the properties</returns>
        IPropertyContainer IMasterSecretCommonCommandHandler.GetProperties(IEnumerable<string> adapterNames)
        {
            m_WorkingContext.DlcResolver.TryGet(out IHwcnGetPropertiesFacade getPropertiesFacade);
            // Only the adapter names the caller asked for are queried for this CPU.
            m_BlPropertyContainer = getPropertiesFacade.GetSelectedPropertyQuery(m_CpuCoreObject, adapterNames);
            return AddUsesOnlyOmsOverTLSCommunicationsAdapter(m_BlPropertyContainer);
        }

        /// <summary>
        /// Adds the uses only oms over TLS communications adapter.
        /// </summary>
        /// <param name="propertyContainer">The property container.</param>
        /// <returns>Returns the Adapters properties</returns>
        private ConfigPropertyContainer AddUsesOnlyOmsOverTLSCommunicationsAdapter(IPropertyContainer propertyContainer)
        {
            var container = new ConfigPropertyContainer();
            try
            {
                var manager = new BLPropertyContainerManager();

                // Copies the query's adapters first, then the TLS adapter, into a container this
                // method owns until it is returned.
                foreach (var key in propertyContainer.Properties)
                {
                    container.TryAddPropertyAdapter(key, propertyContainer[key]);
                }

                // Requests the single TLS-communications property of the CPU's configuration
                // object. A null result adds nothing.
                var adapters = manager.GetPropertyAdapters(m_CpuCoreObject.GetConfigObject(), new List<string> { "UsesOnlyOMSoverTLSCommunications" });
                if (adapters != null)
                {
                    foreach (var key in adapters)
                    {
                        container.TryAddPropertyAdapter(key.Key, key.Value);
                    }
                }

                return container;
            }
            catch
            {
                // Disposes the partly filled container before rethrowing, because the caller never
                // receives it on failure.
                container.Dispose();
                throw;
            }
        }
    }
}
