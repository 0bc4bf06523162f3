using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.Compiler.Service;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.Lang.Compiler.Plus.CalleeList
{
    /// <summary>
    /// Patches the callee list of a compiled plus code block without compiling it again: the entries are read
    /// once from the block's loadable binary, each patch rewrites its entry in a copy of the binary list
    /// (12 bytes an entry, AddInfoManager.UpdateEntry), and Update writes the patched list back to the block.
    /// </summary>
    internal sealed class CalleeListPatcher : ICalleeListPatcher
    {
        private readonly IBlock m_Block;
        private IList<CalleeListEntry> m_Entries;
        private byte[] m_CalleeListBinary;
        private AddInfoManager m_AddInfoManager;
        private bool m_Patched;

        public CalleeListPatcher(IBlock block)
        {
            m_Block = block;
        }

        private IPlusLoadableCodeBlockBinary LoadableBinary
        {
            get { return (IPlusLoadableCodeBlockBinary)m_Block.LoadableBinary; }
        }

        private IList<CalleeListEntry> Entries
        {
            get
            {
                if (m_Entries == null)
                {
                    m_Entries = AddInfoManager.DisassembleCalleeList((IPlusCodeBlock)m_Block);
                    m_CalleeListBinary = (byte[])LoadableBinary.CalleeList.Clone();
                    m_AddInfoManager = new AddInfoManager(m_Block, null);
                }
                return m_Entries;
            }
        }

        /// <summary>
        /// The block's own entry (the caller owned one of its type) gets the block's current number.
        /// </summary>
        public void PatchOwnEntry()
        {
            TypeClass ownType = TypeSystemUtilities.BlockType2OperandType(m_Block.Blocktype, false);
            foreach (CalleeListEntry entry in Entries.Where(e => e.IsCallerOwned && e.BlockType == ownType))
            {
                entry.BlockNumber = (ushort)m_Block.Number;
                Write(entry);
            }
        }

        /// <summary>
        /// The entry of the callee under its number at compile time gets the callee's current signature;
        /// false when the list has no such entry or the signature cannot be found.
        /// </summary>
        public bool PatchStructureTimestamp(ushort origNumber, IIECPLObject block)
        {
            CalleeListEntry entry = FindCalleeEntry(block, origNumber);
            if (entry == null)
            {
                return false;
            }
            ulong? signature = CalleeListChecker.GetSignature(((IPlusCodeBlock)m_Block).PLC.Lookup, block.Blocktype, (ushort)block.Number);
            if (signature == null)
            {
                return false;
            }
            entry.Signature = signature.Value;
            Write(entry);
            return true;
        }

        /// <summary>
        /// The entry of the callee under its old number gets the callee's current number; false when the list
        /// has no such entry.
        /// </summary>
        public bool PatchEntry(IIECPLObject block, ushort oldNumber)
        {
            CalleeListEntry entry = FindCalleeEntry(block, oldNumber);
            if (entry == null)
            {
                return false;
            }
            entry.BlockNumber = (ushort)block.Number;
            Write(entry);
            return true;
        }

        /// <summary>
        /// True when every entry, as patched so far, carries the current signature of the block it names.
        /// </summary>
        public bool CheckConsistency()
        {
            IPlusCodeBlock plusCodeBlock = (IPlusCodeBlock)m_Block;
            return CalleeListChecker.CheckCalleeListEntries(plusCodeBlock, Entries,
                (type, number) => CalleeListChecker.GetSignature(plusCodeBlock.PLC.Lookup, type, number));
        }

        /// <summary>
        /// Writes the patched callee list back to the block, with the other common binary parts unchanged;
        /// without a patch nothing is written.
        /// </summary>
        public void Update()
        {
            if (!m_Patched)
            {
                return;
            }
            IPlusLoadableCodeBlockBinary binary = LoadableBinary;
            binary.SetCommonBinaryData(binary.ImmediateLongTable, binary.OwnSignature, m_CalleeListBinary, binary.PenaltyBytes);
            m_Patched = false;
        }

        private CalleeListEntry FindCalleeEntry(IIECPLObject block, ushort number)
        {
            TypeClass type = TypeSystemUtilities.BlockType2OperandType(block.Blocktype, false);
            return Entries.FirstOrDefault(e => !e.IsCallerOwned && e.BlockType == type && e.BlockNumber == number);
        }

        private void Write(CalleeListEntry entry)
        {
            m_AddInfoManager.UpdateEntry(entry, m_CalleeListBinary);
            m_Patched = true;
        }
    }
}
