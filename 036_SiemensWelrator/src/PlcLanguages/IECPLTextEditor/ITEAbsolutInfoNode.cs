/*
 * Exposes a single read-only IIdent for the node that implements it.
 */
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.PlcLanguages.IECPLTextEditor
{
    public interface ITEAbsolutInfoNode
    {
        IIdent Ident { get; }
    }
}
