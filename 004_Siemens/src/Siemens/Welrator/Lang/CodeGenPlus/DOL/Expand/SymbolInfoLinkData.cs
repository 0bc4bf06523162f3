using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand {
    /// <summary>
    /// Layout of the symbol information link of a call: the bit offsets of its two fields
    /// relative to the link, and the temporary locals created for them during expansion.
    /// </summary>
    internal class SymbolInfoLinkData {
        /// <summary>Bit offset of the caller-offset field (a DWORD) within the link.</summary>
        public uint OffsetCallerOffset;

        /// <summary>Bit offset of the own-symbols field (an ANY) within the link.</summary>
        public uint OffsetOwnSymbols;

        /// <summary>The temporary local holding the caller offset; null until expanded.</summary>
        public IInterfaceAccess CallerOffset;

        /// <summary>The temporary local holding the own symbols; null until expanded.</summary>
        public IInterfaceAccess OwnSymbols;
    }
}
