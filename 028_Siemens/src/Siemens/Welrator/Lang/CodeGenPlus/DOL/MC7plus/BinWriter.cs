namespace Siemens.Welrator.Lang.CodeGenPlus.DOL.MC7plus
{
    using System.IO;
    using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
    using Siemens.Welrator.Lang.CodeGenPlus.DOLInternal.MC7plus;

    /// <summary>
    /// Writes a block's code to its output and its long immediate values to its table. The code is what the controller
    /// loads, and the controller is the stand-in controller, so it has a plain layout that the stand-in reads back: each
    /// instruction and each part of it is one record, a tag byte and then its fields, little-endian, each enum value as its
    /// number:
    ///   1 instruction:     u16 operator, u16 condition, u8 flags (bit 0 cond, 1 ENO, 2 STW, 3 write, 4 no interrupt, 5 negated)
    ///   2 type:            u16 type
    ///   3 direct native:   u16 scope, u16 location, u32 slot number
    ///   4 direct area:     u16 area, u32 offset
    ///   5 direct DB:       u16 area, i32 DB number, u32 offset
    ///   6 immediate:       u16 type, u64 value
    ///   7 immediate long:  u16 type, u32 offset of the bytes in the immediate long table, u32 their count
    ///   8 indirect (slot): u8 flags (bit 0 type-safe, 1 granted), u16 pointer scope, u32 pointer number,
    ///                      u16 slot scope, u16 slot location, u32 slot number
    ///   9 indirect:        u8 flags (as in 8), u16 pointer scope, u32 pointer number, u32 offset
    /// The operand records follow their instruction's record in the order they were given. An instruction's code address
    /// (SAC) is the offset of its record in the code, in bytes. The uids name the engineering side's statements and are not
    /// loaded.
    /// </summary>
    internal class BinWriter : IMC7plusBinaryWriter
    {
        private Stream m_CodeOutput;
        private ImmediateLongTable m_ImmLongOutput;
        // The records of the instruction being written, until the next instruction, Flush or Dispose hands them on.
        private readonly MemoryStream m_Pending = new MemoryStream();
        private readonly BinaryWriter m_Record;
        private uint m_Written;
        private uint m_CurrentSac;

        public BinWriter(Stream codeOutput, ImmediateLongTable immLongOutput)
        {
            m_CodeOutput = codeOutput;
            m_ImmLongOutput = immLongOutput;
            m_Record = new BinaryWriter(m_Pending);
        }

        public void BeginInstruction(int uid, PlusOperator plusOperator, PlusCondition condition, bool condFlag, bool enoFlag, bool stwFlag, bool writeFlag, bool noIntFlag, bool negatedFlag)
        {
            Flush();
            m_CurrentSac = m_Written;
            m_Record.Write((byte)1);
            m_Record.Write((ushort)plusOperator);
            m_Record.Write((ushort)condition);
            m_Record.Write((byte)((condFlag ? 1 : 0) | (enoFlag ? 2 : 0) | (stwFlag ? 4 : 0) | (writeFlag ? 8 : 0) | (noIntFlag ? 16 : 0) | (negatedFlag ? 32 : 0)));
        }

        public void AddType(PlusType type)
        {
            m_Record.Write((byte)2);
            m_Record.Write((ushort)type);
        }

        public void AddDirectNative(int uid, Scope scope, Location location, uint slotNr)
        {
            m_Record.Write((byte)3);
            m_Record.Write((ushort)scope);
            m_Record.Write((ushort)location);
            m_Record.Write(slotNr);
        }

        public void AddDirectArea(int uid, Area area, uint offset)
        {
            m_Record.Write((byte)4);
            m_Record.Write((ushort)area);
            m_Record.Write(offset);
        }

        public void AddDirectDB(int uid, Area area, int dbNr, uint offset)
        {
            m_Record.Write((byte)5);
            m_Record.Write((ushort)area);
            m_Record.Write(dbNr);
            m_Record.Write(offset);
        }

        public void AddImmediate(int uid, PlusType type, ulong constant)
        {
            m_Record.Write((byte)6);
            m_Record.Write((ushort)type);
            m_Record.Write(constant);
        }

        /// <summary>
        /// The bytes go to the table at an offset of the largest alignment (8, 4, 2 or 1) their count is a multiple of.
        /// </summary>
        public void AddImmediateLong(int uid, PlusType type, byte[] bytes)
        {
            byte alignment = (byte)(bytes.Length % 8 == 0 ? 8 : bytes.Length % 4 == 0 ? 4 : bytes.Length % 2 == 0 ? 2 : 1);
            m_Record.Write((byte)7);
            m_Record.Write((ushort)type);
            m_Record.Write(m_ImmLongOutput.Add(bytes, alignment));
            m_Record.Write((uint)bytes.Length);
        }

        public void AddIndirect(int uid, bool typeSafeFlag, bool grantedFlag, Scope ptrScope, uint ptrNr, Scope slotScope, Location slotLocation, uint slotNr)
        {
            m_Record.Write((byte)8);
            m_Record.Write((byte)((typeSafeFlag ? 1 : 0) | (grantedFlag ? 2 : 0)));
            m_Record.Write((ushort)ptrScope);
            m_Record.Write(ptrNr);
            m_Record.Write((ushort)slotScope);
            m_Record.Write((ushort)slotLocation);
            m_Record.Write(slotNr);
        }

        public void AddIndirect(int uid, bool typeSafeFlag, bool grantedFlag, Scope scope, uint ptrNr, uint offset)
        {
            m_Record.Write((byte)9);
            m_Record.Write((byte)((typeSafeFlag ? 1 : 0) | (grantedFlag ? 2 : 0)));
            m_Record.Write((ushort)scope);
            m_Record.Write(ptrNr);
            m_Record.Write(offset);
        }

        public uint GetCurrentSAC()
        {
            return m_CurrentSac;
        }

        public void Flush()
        {
            m_Record.Flush();
            m_CodeOutput.Write(m_Pending.GetBuffer(), 0, (int)m_Pending.Length);
            m_Written += (uint)m_Pending.Length;
            m_Pending.SetLength(0);
            m_CodeOutput.Flush();
        }

        /// <summary>
        /// Hands on what is held; the output stays open, its owner reads it afterwards.
        /// </summary>
        public void Dispose()
        {
            Flush();
        }
    }
}
