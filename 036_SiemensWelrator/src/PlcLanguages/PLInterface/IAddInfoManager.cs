#pragma warning disable 1591

namespace Siemens.Welrator.PlcLanguages.PLInterface
{
    using System.Collections.Generic;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
    using Siemens.Welrator.PlcLanguages.PLInternal;

    /// <summary>
    /// This interface provides an abstraction layer for the mechanisms within the
    /// link process that deal with mapping of customer block signatures to internal
    /// indexed entries that fit within the constraints of the PLC-DB.
    /// </summary>
    public interface IAddInfoManager
    {
        /// <summary>
        /// This function deletes and cleans up of all components such that a reinitialization
        /// is required for any further usage.
        /// </summary>
        void Clear();

        /// <summary>
        /// Deletes and cleans up the calleeList.
        /// </summary>
        void ClearCalleeList();

        /// <summary>
        /// Clears only the list of data blocks; the callee list and signature state are left as
        /// they are.
        /// </summary>
        void ClearDBList();

        /// <summary>
        /// This function performs necessary steps for the encryption of signatures by first
        /// combining the native binary data with plc-internal knowlege.
        /// Additionally, the signature data container is prepared for compression and
        /// actual encryption.
        /// </summary>
        /// <param name="localNativeBinary">The byte data container of all IDB (native) entries of the
        /// code block for which binary identifier shall be combined</param>
        /// <param name="doGenerateEnhancedOwnSignature">If true the enhanced binary signature (of code block with local signatures) will be
        /// generated</param>
        /// <returns>
        /// An array of bytes that contains the compressed and encrypted representation
        /// of the combined signature information for this code block instance
        /// </returns>
        byte[] CombineBinarySignature(byte[] localNativeBinary, bool doGenerateEnhancedOwnSignature);

        /// <summary>
        /// Creates binary representation of all calleeList elements in accordance to PLC rules.
        /// </summary>
        byte[] CreateBinaryCalleeList();

        /// <summary>
        /// Rebuilds the callee list from the ident manager, so it should follow a Clear or
        /// ClearCalleeList when the list must reflect the current state.
        /// </summary>
        void InitializeCalleeListFromIdentManager();

        /// <summary>
        /// Returns the position of the given signature within the callee list; that index is what
        /// gets written in place of the full signature.
        /// </summary>
        int GetSignatureIndex(IIdent signatureIdent);

        /// <summary>
        /// Gets the class signature index, based on class number only.
        /// </summary>
        int GetClassSignatureIndex(IMTHBlock mthBlock);
    }

    /// <summary>
    /// Internal view of the manager that exposes direct access to the callee list entries used by
    /// the linker.
    /// </summary>
    public interface IAddInfoManagerInternal : IAddInfoManager
    {
        /// <summary>
        /// The order of entries is significant because callers refer to them by index; replacing
        /// the list invalidates any index handed out before.
        /// </summary>
        IList<CalleeListEntry> CalleeList
        {
            get;
            set;
        }

        /// <summary>
        /// Adds the entry that describes the block being compiled itself and returns its index.
        /// </summary>
        int AddOwnCalleeListEntry();

        void AddCalleeListEntry(IBlockInterfaceInfo callee);

        /// <summary>
        /// Returns the index of the entry for this block type and number; isCallerOwned marks an
        /// entry belonging to the calling block.
        /// </summary>
        int AddCalleeListEntry(TypeClass blockType, ushort blockNumber, ulong signature, bool isCallerOwned = false);

        /// <summary>
        /// Variant keyed by a class number instead of a signature value, for class-based callees.
        /// </summary>
        int AddCalleeListEntry(TypeClass blockType, ushort blockNumber, int classNumber);

        /// <summary>
        /// Index must come from one of the AddCalleeListEntry or GetSignatureIndex calls on the
        /// current list.
        /// </summary>
        ulong GetCalleeListSignature(int index);

        int GetSignatureIndex(TypeClass blockType, ushort blockNumber, int classNumber);
    }
}
