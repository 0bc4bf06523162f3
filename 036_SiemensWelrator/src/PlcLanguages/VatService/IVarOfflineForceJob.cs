using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

namespace Siemens.Welrator.PlcLanguages.VatService
{
  /// <summary>
  /// A force list kept offline. Append reports its outcome as an AppendJobResult, and RemoveLine
  /// can skip the checked-state test.
  /// </summary>
  public interface IVarOfflineForceJob
  {
    /// <summary>
    /// Appends a line with address to the Forcelljob
    /// </summary>
    AppendJobResult Append(IVarLine line);

    /// <summary>
    /// removes line from forcerlist
    /// </summary>
    bool RemoveLine(IVarLine line, bool ignoreCheckedProperty);
  }
}
