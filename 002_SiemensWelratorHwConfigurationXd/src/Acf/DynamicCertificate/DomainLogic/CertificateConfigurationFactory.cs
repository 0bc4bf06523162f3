/*
 * Builds the data-binding adapters for a CPU's certificate settings from one shared set of state
 * gathered at construction. The constructor first fills a single configuration-data list by asking
 * the CPU, and then the element at position number 254 below it, to run
 * "GetCertificateServiceConfigurationData" against that list. It then looks up the CPU-common
 * submodule and, only when one exists, creates the roles that the simpler adapters wrap.
 * CreatePropertyAdapter maps a property name to a freshly built adapter or container over this
 * state. OpcUaServerGdsPushRole reads the GDS push attribute each time it is queried instead of
 * caching it.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.AccountLockingAtRunTime;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificateUsage;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificateUsage.Enums;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.OmsCommunication.DataAccess;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificate.DomainLogic.Interface;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificate.DomainLogic.BLPropertyAdapter;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificate.DataAccess;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificate.DomainLogic.Factory;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificate.DomainLogic
{
    /// <summary>
    /// Factory which handles the creation of Dynamic Certificate 
    /// </summary>
    class CertificateConfigurationFactory : ICertificateConfigurationFactory
    {
        private readonly IConfigObject m_Cpu;
        /// <summary>
        /// One list shared by reference: it is filled during construction and the same instance is
        /// handed to the usage adapter and the group container.
        /// </summary>
        private readonly IList<IModuleDynamicConfigurationData> m_DynamicConfigDataCollection;
        private readonly IConfigObject m_CpuCommonModule;
        private readonly IWarningLevelRole m_WarningLevelRole;
        /// <summary>
        /// Built from the CPU itself, unlike the other roles, which are built from the CPU-common
        /// submodule.
        /// </summary>
        private readonly IEnableCertificateManagementRuntimeRole m_UpdateCertifictaeMangementRole;
        private readonly IShowDynamicCertDeleteDialogRole m_showDynamicCertDeleteDialogAgainRole;
        private readonly IOpcUaServerGdsPushRole m_OpcUaEnableServerGlobalDiscoveryPushRole;

        /// <summary>
        /// /Initializes a new instance of the <see cref="CertificateConfigurationFactory"/> class.
        /// </summary>
        /// <param name="cpu">The CPU.</param>
        internal CertificateConfigurationFactory(IConfigBase cpu)
        {
            // The cast runs before the null check, so a null cpu raises ArgumentNullException,
            // while a non-null object that is not an IConfigObject raises InvalidCastException.
            m_Cpu = (IConfigObject)cpu ?? throw new ArgumentNullException("cpu");
            m_DynamicConfigDataCollection = new List<IModuleDynamicConfigurationData>();
            // The CPU is asked first and the position-254 element second, each receiving the same
            // list, so any entries they add end up together in one collection.
            AddDynamicConfigurationData(cpu);
            AddOpcUaDynamicConfigurationData(cpu);
            m_CpuCommonModule = GetCpuCommonSubmodule(cpu);
            // Without a CPU-common submodule all four role fields stay null, and the adapters that
            // CreatePropertyAdapter builds from them receive null roles.
            if (m_CpuCommonModule != null)
            {
                IRoleFactory<IWarningLevelRole> roleFactory = new WarningLevelRoleFactory(m_CpuCommonModule);
                m_WarningLevelRole = roleFactory.CreateRole();
                IRoleFactory<IEnableCertificateManagementRuntimeRole> RoleFactory =
                    new global::Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificate.DomainLogic.Factory.EnableCertificateManagementRuntimeRoleFactory(m_Cpu);
                m_UpdateCertifictaeMangementRole = RoleFactory.CreateRole();
                IRoleFactory<IShowDynamicCertDeleteDialogRole> certDeleteRoleFactory = new global::Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificate.DomainLogic._Factory.ShowDynamicCertDeleteDialogAgainRoleFactory(m_CpuCommonModule);
                m_showDynamicCertDeleteDialogAgainRole = certDeleteRoleFactory.CreateRole();

                IRoleFactory<IOpcUaServerGdsPushRole> opcUaServerGdsPushRoleFactory = new global::Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificate.DomainLogic._Factory.OpcUaServerGdsPushRoleFactory(m_CpuCommonModule);
                m_OpcUaEnableServerGlobalDiscoveryPushRole = opcUaServerGdsPushRoleFactory.CreateRole();
            }
        }

        /// <summary>
        /// Creates a property adapter of the Dynamic Certificate Usage view
        /// </summary>
        /// <param name="propertyName">Property name of the handler which needs to be created</param>
        /// <returns> A new instance of the property adapter</returns>
        IPropertyAdapter ICertificateConfigurationFactory.CreatePropertyAdapter(string propertyName)
        {
            // The names are compared exactly and case-sensitively, and the first match wins; a
            // name matching no branch falls through to the final null.
            if (propertyName == "DynamicCertificateUsage")
                return new CertificateUsagePropertyAdapter("DynamicCertificateUsage", typeof(bool), m_DynamicConfigDataCollection, m_Cpu.ConfigObject);
            if (propertyName == "DynamicCertificateGroupConfigurationContainer")
                return new DynamicCertificateGroupConfigurationContainer(m_DynamicConfigDataCollection);
            if (propertyName == "CertificateWarningLevel")
                return new WarningLevelPropertyAdapter(m_WarningLevelRole, m_CpuCommonModule).GetPropertyAdapter(propertyName);
            if (propertyName == "EnableCertificateWarningLevel")
                return new EnableWarningLevelPropertyAdapter(m_WarningLevelRole, m_CpuCommonModule).GetPropertyAdapter(propertyName);
            if (propertyName == "EnableCertificateManagementRuntimeService")
                return new EnableCertificateManagementRuntimeAdapter(m_UpdateCertifictaeMangementRole, m_Cpu).GetPropertyAdapter(propertyName);
            if (propertyName == "DynamicCertificatePropertyContainer")
            {
                // A new handler factory and serializer are created on every call, so repeated
                // requests never share handler state.
                IDynamicCertificateHandlerFactory dynamicCertificateHandlerFactory = new DynamicCertificateHandlerFactory(
                                new DynamicClientsSerializer(), m_Cpu.ConfigObject);
                var handler = dynamicCertificateHandlerFactory
                    .Create(DynamicCertificateServiceType.OpcUaService);
                // A missing handler for the OPC UA service type yields null instead of a
                // container.
                if (handler != null)
                {
                    return new DynamicCertificatePropertyContainers(m_Cpu, handler, "DynamicCertificatePropertyContainer");
                }
                return null;
            }
            if (propertyName == "DynamicCertificateOpcUaServer")
            {
                IDynamicCertificateHandlerFactory dynamicCertificateHandlerFactory = new DynamicCertificateHandlerFactory(
                           new DynamicClientsSerializer(), m_Cpu.ConfigObject);
                var handler = dynamicCertificateHandlerFactory
                    .Create(DynamicCertificateServiceType.OpcUaServer);
                if (handler == null)
                    return null;

                return new DynamicCertificatePropContainers(m_Cpu, handler, "DynamicCertificateOpcUaServer");
            }
            if (propertyName == "DynamicCertificateWebServer")
            {
                IDynamicCertificateHandlerFactory dynamicCertificateHandlerFactory = new DynamicCertificateHandlerFactory(
                           new DynamicClientsSerializer(), m_Cpu.ConfigObject);
                var handler = dynamicCertificateHandlerFactory
                    .Create(DynamicCertificateServiceType.WebServerHttps);
                // The handler is passed on as the factory returns it.
                return new DynamicCertificatePropContainers(m_Cpu, handler, "DynamicCertificateWebServer");
            }
            if (propertyName == "ShouldShowDynamicCertDeleteDialog")
                return new ShowDynamicCertDeleteDialogAdapter(m_showDynamicCertDeleteDialogAgainRole, m_CpuCommonModule).GetPropertyAdapter(propertyName);
            // Unlike most role-based adapters here, this one is given the CPU, while its role was
            // built from the CPU-common submodule.
            if (propertyName == "OpcUaEnableServerGlobalDiscoveryPush")
                return new OpcUaServerGdsPushAdapter(m_OpcUaEnableServerGlobalDiscoveryPushRole, m_Cpu).GetPropertyAdapter(propertyName);
            return null;
        }

        /// <summary>
        /// Add the configuration data of the opcua for it to show in the view
        /// </summary>
        /// <param name="cpu">The CPU.</param>
        private void AddOpcUaDynamicConfigurationData(IConfigBase cpu)
        {
            // An absent element at this position leaves the list with only the CPU's own data.
            var opcUaModule = NavigationUtilities.GetElementByPositionNumber(cpu, 254); //Checking the Opc module through position number
            if (opcUaModule != null)
                AddDynamicConfigurationData(opcUaModule);
        }

        /// <summary>
        /// Gets the information about the dynamic certificate service types present
        /// in the respective module.
        /// </summary>
        /// <param name="configModule">The config module.</param>
        private void AddDynamicConfigurationData(IConfigBase configModule)
        {
            // The method-data object comes from the module's own facade, and the shared list is
            // passed as the "ConfigurationDataCollection" argument, so the called method works on
            // the same collection that the adapters later read.
            IMethodData methodData = configModule.ConfigObject.HwcnBasicsFacade.CreateMethodData();
            methodData.Name = "GetCertificateServiceConfigurationData";
            methodData.Arguments.Add("ConfigurationDataCollection", m_DynamicConfigDataCollection);
            ((IConfigObject)configModule.ConfigObject).BaseActions.CallMethod(methodData);
        }

        /// <summary>
        /// Gets the cpu common submodule of the CPU
        /// </summary>
        /// <param name="plc">The plc station</param>
        /// <returns>Cpu common module</returns>
        private IConfigObject GetCpuCommonSubmodule(IConfigBase plc)
        {
            // Returns the first submodule whose subtype is flagged CpuCommon, in the order that
            // GetSubModules yields them; with no such submodule the result is null.
            foreach (IConfigObject module in NavigationUtilities.GetSubModules(plc.ConfigObject))
            {
                if (Subtype.Get(module).CpuCommon)
                    return module;
            }
            return null;
        }
    }

    /// <summary>
    /// Exposes the GDS push enable state as a read-only role that is evaluated on each access.
    /// </summary>
    internal class OpcUaServerGdsPushRole : IOpcUaServerGdsPushRole
    {
        private readonly IConfigObject m_CpuCommonModule;

        internal OpcUaServerGdsPushRole(IConfigObject CpuCommonModule)
        {
            m_CpuCommonModule = CpuCommonModule;
        }

        public bool IsOpcUaServerGdsPushEnable
        {
            get
            {
                return GetOpcUaGdsEnableState();
            }
        }

        /// <summary>
        /// To get OpcUaEnableServerGlobalDiscoveryPush attribute
        /// </summary>
        /// <returns></returns>
        private bool GetOpcUaGdsEnableState()
        {
            // Navigates from the common submodule up to its parent and then to the element at
            // position number 254 there; a missing element counts as disabled.
            IConfigObject opcUa = NavigationUtilities.GetElementByPositionNumber((IConfigObject)m_CpuCommonModule.LinkAccess.ParentObject, 254);
            if (opcUa == null)
                return false;

            // A fresh access code is needed per read, because it reports whether this particular
            // lookup succeeded.
            AttributeAccessCode attributeAccessCode = new AttributeAccessCode();
            bool OpcUaEnableServerGlobalDiscoveryPush = opcUa.AttributeAccess.GetAnyAttribute<bool>(
                                                        "OpcUaEnableServerGlobalDiscoveryPush",
                                                        attributeAccessCode, false);
            // The result is true only when the read succeeded and the value is true; a failed read
            // gives false even though the default passed in is also false.
            return (attributeAccessCode.IsOkay && OpcUaEnableServerGlobalDiscoveryPush);
        }
    }
}
