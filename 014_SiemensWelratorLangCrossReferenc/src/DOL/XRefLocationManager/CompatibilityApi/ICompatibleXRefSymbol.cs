/*
 * Extends the cross-reference symbol contract with read-only access to an identifier object.
 */
using Siemens.Automation.Basics.Extensions;
using Siemens.Welrator.Lang.CrossReference.DOLInternal.XRefLocationManager;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Expression;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.Lang.CrossReference.DOL.XRefLocationManager.CompatibilityApi
{
    internal interface ICompatibleXRefSymbol : IXRefSymbol
    {
        /// <summary>
        /// Exposes the identifier behind this symbol.
        /// </summary>
        IIdent Ident { get; }
    }
}
