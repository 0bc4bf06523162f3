using Siemens.Automation.Basics.Collections;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Lang.ProDiagSv.DOLInternal.Fingerprint
{
  /// <summary>
  /// Gives the extra properties of a supervision FB that go into its fingerprint. The result is
  /// returned as a PEMemoryStream.
  /// </summary>
  public interface IProDiagFbAdditionalPropertiesFingerprintDataProvider
  {
    /// <summary>
    /// Computes the additional properties fingerprint data of a ProDiag FB.
    /// </summary>
    /// <param name="supervisionFbCoreObject">the container core object.</param>
    /// <returns>the fingerprint data as a stream of bytes.</returns>
    PEMemoryStream ComputeAdditionalPropertiesFingerprintData(ICoreObject supervisionFbCoreObject);
  }
}
