/*
 * Builds and holds the UI property adapters that a dynamic-certificate usage view reads. The
 * constructor stores the command handler and adapter factory, assembles the property names to
 * fetch and immediately calls CreatePropertyAdapter. As a result, all adapters are fixed once
 * construction ends, and the interface properties just return the stored references. Four
 * properties are always requested; six more are requested and wrapped only while the
 * Hwcn-DynamicCertificateUsageSupport feature is enabled. A failed fetch leaves every adapter
 * null, and a disabled feature leaves the feature-gated adapters null.
 */
using System.Collections.Generic;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.Features;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificate.Command;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificate.DomainLogic;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificate.ViewModel
{
    class CertificateUsageViewModel: ICertificateUsageViewModel
    {
        private IPropertyAdapter m_DynamicCertificatePropertyAdapter;
        private IPropertyAdapter m_WarningLevelPropertyAdapter;
        private IPropertyAdapter m_EnableWarningLevelPropertyAdapter;
        private IPropertyAdapter m_SupportedServicesGridAdapter;
        private readonly ICertificateUsageCommandHandler m_DynamicCertificateCommandHandler;
        private readonly ICertificateUsageUiPropertyAdapterFactory m_DynamicCertificateUiPropertyAdaptorFactory;
        /// <summary>
        /// Names here must match both the keys read from the returned container and the cases in
        /// the adapter factory's switch.
        /// </summary>
        private readonly List<string> m_SelectedProperties ;
        private IDynamicCertificatePropertyContainers m_DynamicCertificatePropertyContainers;
        private IPropertyAdapter m_EnableCertificateManagementRuntime;
        private IPropertyAdapter m_SupportedModuleNameAdapter;
        private IPropertyAdapter m_DynamicCertificateOpcUaServer;
        private IPropertyAdapter m_DynamicCertificateWebServer;
        private IPropertyAdapter m_ShowDeleteCertificateDialogAgainAdapter;
        private IPropertyAdapter m_OpcUaEnableServerGlobalDiscoveryPush;
        internal CertificateUsageViewModel(ICertificateUsageCommandHandler dynamicCertificateUsageCommandHandler,
            ICertificateUsageUiPropertyAdapterFactory dynamicCertificatePropertyAdapterFactory)
        {
            m_DynamicCertificateCommandHandler = dynamicCertificateUsageCommandHandler;
            m_DynamicCertificateUiPropertyAdaptorFactory = dynamicCertificatePropertyAdapterFactory;
            m_SelectedProperties = new List<string> { "DynamicCertificateUsage", "CertificateWarningLevel", "EnableCertificateWarningLevel", "DynamicCertificateGroupConfigurationContainer" };
            // The same feature flag is checked again in CreatePropertyAdapter; the gated
            // properties are only indexed there when they were also requested here.
            if (FeatureSet.Current.IsEnabled("Hwcn-DynamicCertificateUsageSupport"))
            {
                m_SelectedProperties.Add("EnableCertificateManagementRuntimeService");
                m_SelectedProperties.Add("DynamicCertificatePropertyContainer");
                m_SelectedProperties.Add("DynamicCertificateOpcUaServer");
                m_SelectedProperties.Add("DynamicCertificateWebServer");
                m_SelectedProperties.Add("ShouldShowDynamicCertDeleteDialog");
                m_SelectedProperties.Add("OpcUaEnableServerGlobalDiscoveryPush");
            }
            // Runs in the constructor, so the adapters exist before any getter is used; this class
            // does not rebuild them later.
            CreatePropertyAdapter();
        }

        IPropertyAdapter ICertificateUsageViewModel.CertificateUsagePropertyAdapter
        {
            get { return m_DynamicCertificatePropertyAdapter; }
        }

        IPropertyAdapter ICertificateUsageViewModel.CertificateWarningLevelPropertyAdapter
        {
            get { return m_WarningLevelPropertyAdapter; }
        }

        IPropertyAdapter ICertificateUsageViewModel.EnableCertificateWarningLevelPropertyAdapter
        {
            get
            {
                return m_EnableWarningLevelPropertyAdapter;
            }
        }

        IPropertyAdapter ICertificateUsageViewModel.DynamicCertificateGroupConfigGridAdapter
        {
            get { return m_SupportedServicesGridAdapter; }
        }

        IPropertyAdapter ICertificateUsageViewModel.EnableCertificateManagementRuntimeAdapter
        {
            get { return m_EnableCertificateManagementRuntime; }
        }

        IDynamicCertificatePropertyContainers ICertificateUsageViewModel.DynamicCertificatePropertyContainers
        {
            get { return m_DynamicCertificatePropertyContainers; }
        }

        IPropertyAdapter ICertificateUsageViewModel.SupportedModuleNameAdapter
        {
            get { return m_SupportedModuleNameAdapter; }
        }

        /// <summary>
        /// Public rather than an explicit interface member, and returns the business-logic adapter
        /// as fetched, not a factory-made UI adapter.
        /// </summary>
        public IPropertyAdapter DynamicCertificateOpcUaServer
        {
            get { return m_DynamicCertificateOpcUaServer; }
        }

        public IPropertyAdapter DynamicCertificateWebServer
        {
            get { return m_DynamicCertificateWebServer; }
        }

        IPropertyAdapter ICertificateUsageViewModel.ShowDynamicCertDeleteDialogAgain
        {
            get { return m_ShowDeleteCertificateDialogAgainAdapter; }
        }

        IPropertyAdapter ICertificateUsageViewModel.OpcUaServerGdsPush
        {
            get { return m_OpcUaEnableServerGlobalDiscoveryPush; }
        }

        private void CreatePropertyAdapter()
        {
            // One command call fetches all selected properties at once; a null result means the
            // command did not succeed.
            IPropertyContainer dynamicCertificatePropertyContainer =
                               m_DynamicCertificateCommandHandler.CallCommandGetProperties(m_SelectedProperties);
            // With a null container every field below stays null, and the getters return null.
            if (dynamicCertificatePropertyContainer != null)
            {
                // Usage has no dependents; it is itself the dependent of the grid and
                // warning-level adapters built next.
                m_DynamicCertificatePropertyAdapter = m_DynamicCertificateUiPropertyAdaptorFactory.CreatePropertyAdapter(
                    dynamicCertificatePropertyContainer["DynamicCertificateUsage"],
                    new List<IPropertyAdapter>());

                // The group configuration grid receives the business-logic usage adapter as its
                // only dependent.
                m_SupportedServicesGridAdapter = m_DynamicCertificateUiPropertyAdaptorFactory.CreatePropertyAdapter(
                    dynamicCertificatePropertyContainer["DynamicCertificateGroupConfigurationContainer"],
                    new List<IPropertyAdapter>() { dynamicCertificatePropertyContainer["DynamicCertificateUsage"] });

                // The enable switch depends on usage, so it can react to the usage value.
                m_EnableWarningLevelPropertyAdapter =
                    m_DynamicCertificateUiPropertyAdaptorFactory.CreatePropertyAdapter(
                        dynamicCertificatePropertyContainer["EnableCertificateWarningLevel"],
                        new List<IPropertyAdapter>() { dynamicCertificatePropertyContainer["DynamicCertificateUsage"] });

                // The warning level depends on two adapters, listed as enable-warning-level first
                // and then usage.
                m_WarningLevelPropertyAdapter =
                    m_DynamicCertificateUiPropertyAdaptorFactory.CreatePropertyAdapter(
                        dynamicCertificatePropertyContainer["CertificateWarningLevel"],
                        new List<IPropertyAdapter>() { dynamicCertificatePropertyContainer["EnableCertificateWarningLevel"], dynamicCertificatePropertyContainer["DynamicCertificateUsage"] });

                if (FeatureSet.Current.IsEnabled("Hwcn-DynamicCertificateUsageSupport"))
                {
                    // Built before the module-name adapter below, which wraps this instance.
                    m_EnableCertificateManagementRuntime =
                        m_DynamicCertificateUiPropertyAdaptorFactory.CreatePropertyAdapter(
                            dynamicCertificatePropertyContainer["EnableCertificateManagementRuntimeService"],
                            new List<IPropertyAdapter>());

                    // The `as` cast leaves this null if the fetched property is not an
                    // IDynamicCertificatePropertyContainers.
                    m_DynamicCertificatePropertyContainers =
                        dynamicCertificatePropertyContainer["DynamicCertificatePropertyContainer"] as 
                        IDynamicCertificatePropertyContainers;

                    // Created directly rather than through the factory, wrapping the
                    // runtime-service UI adapter from above; it would get null if that adapter
                    // were not created.
                    m_SupportedModuleNameAdapter = new View.PropertyAdapter.SupportedModuleNameUiAdapter(m_EnableCertificateManagementRuntime);

                    // The server and web-server adapters are stored as the container returns them
                    // and do not pass through the adapter factory.
                    m_DynamicCertificateOpcUaServer = dynamicCertificatePropertyContainer["DynamicCertificateOpcUaServer"];

                    m_DynamicCertificateWebServer = dynamicCertificatePropertyContainer["DynamicCertificateWebServer"];

                    // The delete-dialog and GDS push adapters take no dependents.
                    m_ShowDeleteCertificateDialogAgainAdapter =
                        m_DynamicCertificateUiPropertyAdaptorFactory.CreatePropertyAdapter(
                            dynamicCertificatePropertyContainer["ShouldShowDynamicCertDeleteDialog"],
                            new List<IPropertyAdapter>());

                    m_OpcUaEnableServerGlobalDiscoveryPush =
                        m_DynamicCertificateUiPropertyAdaptorFactory.CreatePropertyAdapter(
                            dynamicCertificatePropertyContainer["OpcUaEnableServerGlobalDiscoveryPush"],
                            new List<IPropertyAdapter>());
                }
                
            }
        }
    }
}
