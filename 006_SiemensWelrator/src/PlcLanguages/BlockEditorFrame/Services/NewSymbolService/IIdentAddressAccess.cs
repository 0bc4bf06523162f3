/*
 * Public query that takes an IIdent, a Section and an ISplSwType and returns an address string.
 */
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.NewSymbolService
{
    public interface IIdentAddressAccess
    {
        string TryGetAddressIfFitting(IIdent ident, Section section, ISplSwType dataType);
    }
}
