/*
 * TryGet-style lookup of the ident ref id for a named parameter of a call, where the call is
 * identified by its compile unit and call UId.
 */
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.FLDiagram.PreWiringInformation
{
  interface IPreWiringInformationStrategy
  {
    bool TryToGetOperandIdentRefId(ICompileUnit compileUnit, int callUId, string parameterName, out int identRefId);
  }
}
