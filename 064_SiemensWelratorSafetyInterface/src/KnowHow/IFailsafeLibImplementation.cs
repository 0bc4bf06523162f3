using Siemens.Welrator.HwConfiguration.FHwcn.Safety;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Interface.KnowHow
{
    /// <summary>
    /// Description of an instruction implementation.
    /// </summary>
    public interface IFailsafeLibImplementation
    {
        /// <summary>
        /// Both GUIDs are held as strings.
        /// </summary>
        string TypeGUID { get; }
        string VersionGUID { get;  }

        /// <summary>
        /// Gets the generic intrinsic information.
        /// </summary>
        /// <param name="targetPlc">Target plc (plc-type specific intrinsic information.</param>
        /// <param name="gateName">Name of the gate.</param>
        /// <returns></returns>
        IIntrinsicInfo GetIntrinsicInfo(IFCpu targetPlc, string gateName);
    }
}
