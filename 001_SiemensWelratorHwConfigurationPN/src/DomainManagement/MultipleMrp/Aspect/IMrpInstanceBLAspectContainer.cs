using Siemens.Welrator.HwConfiguration.PNFunctions.Common.AspectBase._Interface;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common.AspectBase.Container._Interface;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.MultipleMrp.Aspect
{
    /// <summary>
    /// The aspect container for the MRP instance object
    /// </summary>
    internal interface IMrpInstanceBLAspectContainer : IBLAspectContainer
    {
        /// <summary>
        /// Get MRP instance name
        /// </summary>
        IGetHandlerBLAspect MrpInstanceNameBLAspect { get; }

        /// <summary>
        /// Get MRP instance number
        /// </summary>
        IGetHandlerBLAspect MrpInstanceNumberBLAspect { get; }

        /// <summary>
        /// Gets or Sets the MrpDiagnosticsEnbled property for this MRP instance
        /// </summary>
        IGetSetHandlerBLAspect MrpInstanceDiagnosticInterruptsBLAspect { get; }

        /// <summary>
        /// Gets or Sets the MRP role for this MRP instance
        /// </summary>
        IGetSetHandlerBLAspect MrpInstanceRoleBLAspect { get; }

        /// <summary>
        /// gets a value indicating if an alternative redundancy has been turned on for this mrp instance
        /// </summary>
        bool AlternativeRedundancy();

        /// <summary>
        /// gets a valiue indicating if the diagnostic interrupts property is visible for this mrp instance
        /// </summary>
        bool DiagnosticInterruptsAvailable();

    }
}
