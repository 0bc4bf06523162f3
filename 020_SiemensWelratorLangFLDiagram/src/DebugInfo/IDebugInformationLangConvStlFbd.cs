using Siemens.Welrator.Lang.FLDiagram.DOLInternal.PLCMigration;

namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo
{
  /// <summary>
  /// Common part of debug information convert for STL code and FBD code
  /// </summary>
  internal interface IDebugInformationLangConvStlFbd
  {
    /// <summary>
    /// Init starts a conversion run; Abort drops the debug information gathered so far.
    /// </summary>
    void Init();
    void Abort();
  }
}
