/*
 * Services for the text LAD compiler. They remove a call instance when the block interface is an
 * FC, remove an ident's XRef locations either all at once or for one network, and get a call part
 * ident factory for a compile unit and instance ident state.
 */
using System.Xml;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.FLDiagram.DOL.Text.Ident.Interface;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.FLDiagram.UnitCompiler
{
  interface ITextLadCompilerServices
  {
    void RemoveInstanceIfBLockInterfaceTypeIsFC(IBlockInterfaceInfo blockInterfaceInfo, XmlDocument xmlDocument, int instanceUID);
    void RemoveIdentXRefLocations(IIdent ident);
    void RemoveIdentXRefLocation(IIdent ident, int relatedNetworkId);
    ICallPartIdentFactory GetCallPartIdentFactory(ICompileUnit compileUnit, IdentStates instanceIdentState);
  }
}
