using Siemens.Welrator.Safety.Interface.Common;

using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.TreeBuilder;

namespace Siemens.Welrator.Safety.Interface.SignatureService
{
  /// <summary>
  /// Internal service for hardware signatures needed during code generation.
  /// </summary>
  internal interface IHardwareSignatureService
  {
    /// <summary>
    /// Calculate the hardware signature for generation purposes (used for FIOStatus codegeneration)
    /// </summary>
    /// <param name="fCpu">the required fcpu- network for the device and structure calculation</param>
    /// <param name="plainTree">the fTrees that provide network and block conversion via fTrees</param>
    /// <returns>the uint32 hardware signature for generation purposes</returns>
    uint CalculateGenerationHardwareSignatureForFIOStatus(IFCpu fCpu, ITreeEnumeration plainTree);
  }
}
