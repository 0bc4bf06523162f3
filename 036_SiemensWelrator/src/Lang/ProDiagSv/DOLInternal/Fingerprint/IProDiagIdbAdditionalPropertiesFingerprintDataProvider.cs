using Siemens.Automation.Basics.Collections;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Lang.ProDiagSv.DOLInternal.Fingerprint
{
  /// <summary>
  /// Gives the extra properties of a ProDiag instance DB that go into its fingerprint. The result
  /// is returned as a PEMemoryStream.
  /// </summary>
  public interface IProDiagIdbAdditionalPropertiesFingerprintDataProvider
  {
    /// <summary>
    /// Computes the additional properties fingerprint data of a ProDiag IDB.
    /// </summary>
    /// <param name="idbCoreObject">the container core object.</param>
    /// <returns>the fingerprint data as a stream of bytes.</returns>
    PEMemoryStream ComputeAdditionalPropertiesFingerprintData(ICoreObject idbCoreObject);
  }
}
