using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Tools;

namespace Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident
{
    /// <summary>
    /// Data block ident that can report whether only address idents refer to it.
    /// </summary>
    public interface IAufDBBlock : IDBBlockInternal, IDBBlock
    {
        /// <summary>
        /// Checks whether the data block is only used by address idents.
        /// </summary>
        [ReaderMode_CallAllowed()]
        bool IsOnlyUsedByAddressIdents();
    }
}
