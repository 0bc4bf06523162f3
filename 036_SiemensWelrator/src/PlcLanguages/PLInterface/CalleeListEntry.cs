namespace Siemens.Welrator.PlcLanguages.PLInterface
{
    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

    /// <summary>
    /// One entry of a block's callee list: the called block (type and number), its signature
    /// and its position; 12 bytes each in the binary list (see AddInfoManager, CalleeListImpl).
    /// </summary>
    public class CalleeListEntry
    {
        /// <summary>The type of the called block (FC, FB, SFC, class ...).</summary>
        public TypeClass BlockType { get; set; }

        /// <summary>The number of the called block.</summary>
        public ushort BlockNumber { get; set; }

        /// <summary>The interface signature of the called block.</summary>
        public ulong Signature { get; set; }

        /// <summary>The position of the entry in the callee list.</summary>
        public int Index { get; set; }

        /// <summary>Whether the calling block owns the called one.</summary>
        public bool IsCallerOwned { get; set; }

        /// <summary>The number of the class of the called block.</summary>
        public int ClassNumber { get; set; }
    }
}
