using Siemens.Welrator.HwConfiguration.FHwcn.Context;
using Siemens.Welrator.HwConfiguration.FHwcn.Safety;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Interface.KnowHow
{
    /// <summary>
    /// Provides information about the version of the fail safe system components.
    /// </summary>
    public interface IFailsafeSystemComponentsInfo
    {
        /// <summary>
        /// Gets the coded block parameter handling info.
        /// </summary>
        IComponentInfo CodedBlockParameterHandling { get; }
        /// <summary>
        /// Gets the jump label correction info.
        /// </summary>
        IComponentInfo JumpLabelCorrection { get; }
        /// <summary>
        /// Gets the propagation handling info.
        /// </summary>
        IComponentInfo PropagationHandling { get; }
        /// <summary>
        /// Gets the global data handling info;
        /// </summary>
        IComponentInfo GlobalDataHandling { get; }
        /// <summary>
        /// Gets the multicall handling info.
        /// </summary>
        IComponentInfo MulticallHandling { get; }
        /// <summary>
        /// Gets the D signature handling info.
        /// </summary>
        IComponentInfo DSignatureHandling { get; }
    }
}
