using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.Terminals;
using Siemens.Welrator.Lang.Types.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.ValueFormatting;

namespace Siemens.Welrator.PlcLanguages.TypeSystem
{
    /// <summary>
    /// Reads the value of an operand, one PLC data type after the other, from the raw value data.
    /// </summary>
    public interface IOperandTypeReader
    {
        Boolean ReadBool();
        SByte ReadSInt();
        Byte ReadUSInt();
        Int16 ReadInt();
        UInt16 ReadUInt();
        Int32 ReadDInt();
        UInt32 ReadUDInt();
        Int64 ReadLInt();
        UInt64 ReadULInt();
        Single ReadReal();
        Double ReadLReal();
        Byte ReadByte();
        UInt16 ReadWord();
        UInt32 ReadDWord();
        UInt64 ReadLWord();
        Byte ReadChar();
        UInt16 ReadWChar();
        IList<byte> ReadRawString();
        String ReadString();
        IList<UInt16> ReadRawWString();
        String ReadWString();
        UInt16 ReadBcd16();
        UInt32 ReadBcd32();
        UInt16 ReadTimer();
        UInt16 ReadCounter();
        UInt16 ReadS5Time();
        UInt16 ReadS5Count();
        UInt32 ReadTimeOfDay();
        Int32 ReadTime();
        Int64 ReadLTime();
        Int16 ReadDate();
        UInt64 ReadLTOD();
        UInt64 ReadLDT();
        S7DateTime ReadDateAndTime();
        S7DateLTime ReadDTL();
        IList<byte> ReadARef();
        S7Pointer ReadPointer();
        S7Any ReadAny();
        UInt16 ReadBlock();
        IList<byte> ReadBytes(TypeClass operandType);
    }
}
