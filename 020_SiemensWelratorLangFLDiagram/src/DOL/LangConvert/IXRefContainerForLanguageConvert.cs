/*
 * Collects cross-reference edits per IIdent. Deletions are given as a CrossRefLocation or an int
 * uid, and additions can carry an optional replacement callback and template values.
 * ApplyXRefLocationChanges is the separate step that applies what was remembered.
 */
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.LangConvert
{
    internal interface IXRefContainerForLanguageConvert
    {
        void RememberLocationToDelete(IIdent ident, CrossRefLocation xRefLocation);
        void RememberLocationToDelete(IIdent ident, int uid);
        void RememberLocationToAdd(IIdent ident, CrossRefLocation xRefLocation, CallbackForReplacedTempIdents callbackForReplacedTempIdents = null, IList<TemplateValue> templateValues = null);

        void ApplyXRefLocationChanges();
    }
}
