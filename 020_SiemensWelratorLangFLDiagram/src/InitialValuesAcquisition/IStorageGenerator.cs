/*
 * Produces plus statements that store a value for a language element, one method for a given ident
 * and one for the RLO. Both return sequences, so a caller may receive any number of statements.
 */
using System.Collections.Generic;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus;

namespace Siemens.Welrator.Lang.FLDiagram.InitialValuesAcquisition
{
  internal interface IStorageGenerator
  {
    IEnumerable<IPlusStatement> GenerateIdentStorage(IIdent ident, LanguageElement languageElement);
    IEnumerable<IPlusStatement> GenerateRLOStorage(LanguageElement languageElement);
  }
}
