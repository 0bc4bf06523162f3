using Siemens.Welrator.PlcLanguages.BlockLogic;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo
{
  /// <summary>
  /// States a debug information convert -  suitable for convert from LAD code to STL code of a network
  /// This is not complete (and is subject to changes)
  /// </summary>
  internal interface IDebugInformationLangConvToSTL : IDebugInformationLangConvStlFbd
  {
    /// <summary>
    /// Builds debug information for the generated STL statements and stores it.
    /// </summary>
    void CreateAndSaveDebugInfo(List<IBaseStatement> stlStatementList);
  }
}
