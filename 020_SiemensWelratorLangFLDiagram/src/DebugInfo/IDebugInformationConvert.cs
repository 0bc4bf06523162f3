/*
 * Takes debug information XML and the merged operand update infos, and returns the debug
 * information XML as a string after the ident changes are applied.
 */
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo
{
  internal interface IDebugInformationConvert
  {
    string ApplyIdentChangesToDebugInformation(IList<OperandUpdateInfo> mergedIdents, string debugInfoXml);
  }
}
