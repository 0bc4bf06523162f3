using System.Security;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.BasicsPure.DG.SecurityPlus.MasterSecret;
using Siemens.Welrator.HwConfiguration.BasicsPure.Infra;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.MasterSecret.DataAccess;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.MasterSecret.Utility;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.MasterSecret.DomainLogic
{
    /// <summary>
    /// Implements dependency handler interface for operations required from Hwcn GP layer and gateway layer.
    /// </summary>
    internal class MasterSecretManagerDependencyHandler : IMasterSecretManagerDependencyHandler
    {
        /// <summary>
        /// Flags used when reading the redundant partner link.
        /// </summary>
        private const GetLinkedObjectsFlags PartnerLinkFlags = (GetLinkedObjectsFlags)32;

        private readonly IConfigObject m_CpuCommonModule;
        private IHwcnMasterSecretFacade m_HwcnMasterSecretFacade;

        /// <summary>
        /// Initializes a new instance of the <see cref="MasterSecretManagerDependencyHandler"/> class
        /// </summary>
        /// <param name="cpuCommonModule">Cpu Common Module configuration entity</param>
        internal MasterSecretManagerDependencyHandler(IConfigObject cpuCommonModule)
        {
            m_CpuCommonModule = cpuCommonModule;
            Cpu = cpuCommonModule.GetCpu();
            // Both factories are built once per handler and are bound to this CPU common module
            // and its core object.
            MasterSecretRoleFactory = new MasterSecretRoleFactory(cpuCommonModule);
            var coreObject = cpuCommonModule.ConfigObject.CoreObject;
            MasterSecretAdapterFactory = new MasterSecretAdapterFactory(coreObject);
            // This is resolved once at construction and not again. The remarks say it is null in a
            // set view context.
            HwcnGetPropertiesFacade = m_CpuCommonModule?.ConfigObject.HwcnBasicsFacade.WorkingContext.DlcResolver.Get<IHwcnGetPropertiesFacade>();
        }

        /// <summary>
        /// Gets Cpu Config Object.
        /// </summary>
        public IConfigObject Cpu { get; }

        /// <summary>
        /// Gets the Cpu Common Module of the given PLC.
        /// </summary>
        /// <param name="plc">The PLC config object.</param>
        /// <returns>The Cpu Common Module.</returns>
        public IConfigObject GetCpuCommon(IConfigObject plc)
        {
            // Position 5 is the CPU common slot. The copy hook looks up the same slot number.
            return NavigationUtilities.GetElementByPositionNumber(plc, 5);
        }

        /// <summary>
        /// Gets instance of the MasterSecretAdapterFactory.
        /// </summary>
        public IMasterSecretAdapterFactory MasterSecretAdapterFactory { get; }

        /// <summary>
        /// Gets the instance of the MasterSecretRoleFactory
        /// </summary>
        public IMasterSecretRoleFactory MasterSecretRoleFactory { get; }

        /// <summary>
        /// Gets the master secret facade instance.
        /// </summary>
        public IHwcnMasterSecretFacade HwcnMasterSecretFacade
        {
            // The CPU is resolved on every read, but the facade is created only once. If the CPU
            // is null, the result is null and nothing non-null is cached, so a later read tries to
            // create it again.
            get
            {
                var cpu = m_CpuCommonModule.GetCpu();
                return m_HwcnMasterSecretFacade ??= cpu?.ConfigObject.HwcnBasicsFacade.WorkingContext.DlcResolver
                    .Get<IHwcnMasterSecretFacadeFactory>().Create(cpu.ConfigObject.CoreObject);
            }
        }
        
        /// <summary>
        /// Gets <see cref="IHwcnGetPropertiesFacade"/>.
        /// </summary>
        /// <remarks>
        /// This works only with get View context and is null for set view context.
        /// </remarks>
        public IHwcnGetPropertiesFacade HwcnGetPropertiesFacade { get; }

        /// <summary>
        /// Gets Cpu Common Module.
        /// </summary>
        public IConfigObject CpuCommon
        {
            get
            {
                return m_CpuCommonModule;
            }
        }

        /// <summary>
        /// Gets the value indicating whether [is protect all PLC configuration data available]
        /// </summary>
        /// <returns>Indicates true/false</returns>
        public bool IsProtectAllPlcConfigurationDataAvailable()
        {
            var masterSecretUtility = new MasterSecretUtility();
            return masterSecretUtility.IsProtectAllPlcConfigurationDataAvailable(m_CpuCommonModule.ConfigObject);
        }

        /// <summary>
        /// This returns the first linked partner, or null when no link exists.
        /// </summary>
        IConfigObject IMasterSecretManagerDependencyHandler.GetPartnerPlc(IConfigObject plc, bool isRedundantPlc)
        {
            IConfigObject redundantPartner = null;

            // With isRedundantPlc the RedundantPartner link is read, otherwise
            // LeadingRedundantPartner. The config object is fetched inside the using block, before
            // the collection is disposed.
            using (var objectCollection = plc.ConfigObject.CoreObject.TryGetLinkedObjects(isRedundantPlc ? DeviceItemBaseData.RedundantPartner : DeviceItemBaseData.LeadingRedundantPartner, PartnerLinkFlags))
            {
                if (objectCollection != null && objectCollection.Count > 0)
                {
                    redundantPartner = plc.ConfigObject.HwcnBasicsFacade.GetConfigObject(objectCollection[0]);
                }

            }

            return redundantPartner;
        }

        /// <summary>
        /// Method to trigger master secret configured action.
        /// </summary>
        void IMasterSecretManagerDependencyHandler.TriggerMasterSecretConfigured()
        {
            // This invokes the "AddNewDefaultOmsCertificate" method through the base actions of
            // the CPU common module, not of the CPU.
            var configBase = m_CpuCommonModule.ConfigObject;
            var methodData = configBase.HwcnBasicsFacade.CreateMethodData();
            methodData.Name = "AddNewDefaultOmsCertificate";

            ((IConfigObject)configBase).BaseActions.CallMethod(methodData);
        }

        /// <summary>
        /// Method to set propertyvalue.
        /// </summary>
        /// <param name="attributeName">whose value needs to be set.</param>
        /// <param name="propertyValue">value need to be set.</param>
        /// <param name="configObject">config object on which we need to set the attribute value what changed.</param>
        void IMasterSecretManagerDependencyHandler.SetPropertyValue(string attributeName, bool propertyValue, IConfigObject configObject)
        {
            // The value is written as a bool under the given attribute name on the passed object,
            // not on this handler's module.
            configObject.AttributeAccess.SetAnyAttribute(attributeName, propertyValue);
        }
    }
}
