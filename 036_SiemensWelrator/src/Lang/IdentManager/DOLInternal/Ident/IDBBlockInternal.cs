using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident
{
    /// <summary>
    /// A data block as the ident manager holds it: its number, the kind of data block and its member view.
    /// </summary>
    public interface IDBBlockInternal : DOLExternal.Ident.IDBBlock
    {
        int Number { get; }

        DatablockType TypeOfDB { get; }

        IMemberDataView GetMemberDataView();

        /// <summary>The block's business logic object.</summary>
        IIECPLObject GetBlockBL();
    }
}
