/*
 * Replaces idents that are local to a compile unit with global idents. It handles a list of XML
 * ref id nodes, a single ident chosen by its type, or the indices in a structure path. Each method
 * takes the compile unit ref id for the instruction template value and a checker for illegal
 * interface access. The ident methods return an int-to-int dictionary, and the path method returns
 * the rewritten path elements.
 */
using System.Collections.Generic;
using System.Xml;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory;

namespace Siemens.Welrator.Lang.FLDiagram.InitialValuesAcquisition.ProDiag.Interfaces
{
  internal interface IIdentReplacer
  {
    IDictionary<int, int> ReplaceLocalIdentsWithGlobalIdents(XmlNodeList localIdentsRefIds, int compileUnitRefIdForInstructionTemplateValue, IIllegalInterfaceAccessChecker illegalInterfaceAccessChecker);
    IDictionary<int, int> ReplaceLocalIdentWithGlobalIdentBasedOnIdentType(IIdent sourceIdent, int compileUnitRefIdForInstructionTemplateValue, IIllegalInterfaceAccessChecker illegalInterfaceAccessChecker);
    PathElement[] ReplaceStructurePathIndicesWithGlobalIdents(PathElement[] pathElements, int compileUnitRefIdForInstructionTemplateValue, IIllegalInterfaceAccessChecker illegalInterfaceAccessChecker);
  }
}
