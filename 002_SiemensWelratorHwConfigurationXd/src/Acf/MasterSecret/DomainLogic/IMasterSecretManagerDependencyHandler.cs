using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.BasicsPure.DG.SecurityPlus.MasterSecret;
using Siemens.Welrator.HwConfiguration.BasicsPure.Infra;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.MasterSecret.DataAccess;
using System.Diagnostics.CodeAnalysis;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.MasterSecret.DomainLogic
{
    /// <summary>
    /// Interface used for performing role actions
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1040:AvoidEmptyInterfaces", Justification = "To keep actualize dependecy graph consistent.")]
    internal interface IMasterSecretManagerDependencyHandler
    {
        /// <summary>
        /// property to get cpu target
        /// </summary>
        IConfigObject Cpu { get; }

        /// <summary>
        ///  property to get the related DetailArea device module CpuCommon module
        /// </summary>
        IConfigObject CpuCommon { get; }

        /// <summary>
        /// Returns Cpu common object 
        /// </summary>
        IConfigObject GetCpuCommon(IConfigObject plc);

        /// <summary>
        /// property to retrieve the instance of IMasterSecretAdapterFactory
        /// </summary>
        IMasterSecretAdapterFactory MasterSecretAdapterFactory { get; }

        /// <summary>
        /// property to retrieve the instance of IMasterSecretRoleFactory
        /// </summary>
        IMasterSecretRoleFactory MasterSecretRoleFactory { get; }

        /// <summary>
        /// property to retrieve the instance of IHwcnMasterSecretFacade
        /// </summary>
        IHwcnMasterSecretFacade HwcnMasterSecretFacade { get; }

        /// <summary>
        /// property to retrieve the instance of IHwcnGetPropertiesFacade
        /// </summary>
        IHwcnGetPropertiesFacade HwcnGetPropertiesFacade { get; }

        /// <summary>
        /// Whether the all-data protection option can be offered for the current controller.
        /// </summary>
        bool IsProtectAllPlcConfigurationDataAvailable();
        /// <summary>
        /// isRedundantPlc defaults to true; the returned partner may be absent for a single
        /// controller.
        /// </summary>
        IConfigObject GetPartnerPlc(IConfigObject plc, bool isRedundantPlc = true);

        /// <summary>
        /// Raised after a password has been configured, so dependents can refresh.
        /// </summary>
        void TriggerMasterSecretConfigured();
        /// <summary>
        /// Writes a boolean attribute on the given object rather than the current CPU.
        /// </summary>
        void SetPropertyValue(string attributeName, bool propertyValue, IConfigObject configObject);
    }
}
