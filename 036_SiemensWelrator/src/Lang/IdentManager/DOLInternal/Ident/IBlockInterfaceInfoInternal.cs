using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Tools;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident
{
    public interface IBlockInterfaceInfoInternal : IBlockInterfaceInfo
    {
        /// <summary>
        /// The class of block this interface belongs to.
        /// </summary>
        [ReaderMode_ReadAllowed()]
        BlockClass BlockType { get; }

        /// <summary>
        /// The creation id used in the STDINTF struct 
        /// Mainly used for substitutes to ensure the association with the called block remains unchanged when the block name is modified.
        /// </summary>
        [ReaderMode_ReadAllowed()]
        long CreationId { get; }
        /// <summary>
        /// The type operand that describes this block interface.
        /// </summary>
        [ReaderMode_ReadAllowed()]
        ITypeOperand TypeOperand { get; }

        /// <summary>
        /// Readable in reader mode, while the matching pointer getters are not.
        /// </summary>
        [ReaderMode_CallAllowed()]
        ushort GetSymbolInformationRequested();

        /// <summary>
        /// Marked NoAllowed, so it must not be called in reader mode.
        /// </summary>
        [ReaderMode_NoAllowed()]
        int GetSymbolInfoPointer();

        /// <summary>
        /// Counts the requested symbol information path entries; GetSymbolInfoPathPointer supplies
        /// the matching pointer.
        /// </summary>
        [ReaderMode_CallAllowed()]
        uint GetCurrentNumberOfSymbolInformationPathRequested();

        /// <summary>
        /// Marked NoAllowed, so it must not be called in reader mode.
        /// </summary>
        [ReaderMode_NoAllowed()]
        int GetSymbolInfoPathPointer();
    }
}
