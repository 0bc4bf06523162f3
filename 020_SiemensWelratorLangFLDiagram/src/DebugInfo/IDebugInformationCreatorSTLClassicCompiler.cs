/*
 * Builds classic STL debug information from the statement debug items, the statement list and the
 * generated MC7 buffer, for a given debug information format version. The bool result reports
 * whether it succeeded.
 */
using Siemens.Welrator.Lang.CodeGenClassic.DOLInternal;
using Siemens.Welrator.Lang.CodeGenPlus.CompileNet.MC7.ePreOpOpcode;
using Siemens.Welrator.Lang.CodeGenPlus.CompileNet.MC7.eUcla;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo
{
  internal interface IDebugInformationCreatorSTLClassicCompiler
  {
    bool CreateDebugInformationSTLClassic(
      IStatementDIItem[] diItems,
      List<IBaseStatement> statementArray,
      byte[] mc7Buffer,
      DebugInformationCreatorFLDVersion inventedForVersion);
  }
}
