using Siemens.Welrator.HwConfiguration.Basics.Basics;

namespace Siemens.Welrator.HwConfiguration.FHwcn.Utilities
{
    /// <summary>
    /// The CRC computations of failsafe modules.
    /// </summary>
    public interface IFCrcUtility
    {
        /// <summary>The CRC7 of the F-parameters (structure description) of the module from the start value;
        /// checkThrc tells whether the iParameter CRC is to be checked too.</summary>
        uint ComputeCrc7(IConfigBase failsafeModule, uint startValue, out bool checkThrc);
    }
}
