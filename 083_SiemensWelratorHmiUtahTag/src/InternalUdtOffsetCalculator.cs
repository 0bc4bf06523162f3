using System;
using Siemens.Welrator.Hmi.Utah.Common.Base;


namespace Siemens.Welrator.Hmi.Utah.Tag
{
    /// <summary>
    /// Berechnet die Offsetbestimmende Größe eines Elements innerhalb eine UDTs
    /// und den Alignment-Wert, der für das Element abhängig von der Größe des
    /// Parents verwendet wird.
    /// </summary>
    public class InternalUdtOffsetCalculator : UdtOffsetCalculatorBase

    {
        /// <summary>
        /// Berechnet den Offset für ein Element innerhalb eines UDTs,
        /// ausgehend vom BaseEntry. Eine zusätzliche Information liefert das
        /// bestimmende Feld ´offsetAlignment´ zurück.
        /// </summary>
        /// <param name="baseEntry">Bestimmt die Basisgröße des hinzugefügten Elements</param>
        /// <param name="targetEntry">Bestimmt den Offset des hinzugefügten Elements</param>
        /// <returns>
        /// Temp: Byte-Offset für das Element vom Byteanfang an gemessen.
        /// Temp: Bit-Offset für das Element vom Bitanfang an gemessen.
        /// </returns>

        public override (int, int) CalculateTargetOffsetFromBase(IHmiStructureEntry baseEntry, IHmiStructureEntry targetEntry)
        {
            // A missing data type on either entry gives offset (0, 0) instead of an exception.
            if ((baseEntry?.DataTypeInfoService == null) ||  (targetEntry?.DataTypeInfoService == null))
            {
                return (0, 0);
            }

            var size = this.CalculateSize(baseEntry);
            int byteOffset = size.Item1;
            int bitOffset = size.Item2;
            // The alignment comes from the member being placed, not from the preceding member.
            int offsetAlignment = this.GetOffsetAlignment(targetEntry);

            // After an array or a UDT, the next member starts at least on a byte boundary, even if
            // it is a single Bool, which would otherwise have alignment 0.
            if ((baseEntry.ArrayCount > 1) ||
                ((InternalDataTypes)baseEntry.DataTypeInfoService.InternalDataType == InternalDataTypes.Udt))
            {
                offsetAlignment = Math.Max(1, offsetAlignment); ;
            }

            // The start is the base entry's offset plus its size. Example: base at 4.0 with size 3
            // bytes, target Int with alignment 2: 7 is rounded up to byte 8, bit 0.
            return this.CalculateAlignedOffset(
                baseEntry.StructOffset + byteOffset,
                baseEntry.StructBitOffset + bitOffset,
                offsetAlignment);
        }

        /// <summary>
        /// Berechnet die Größe bestimmenden Offsets innerhalb eines UDTs. Dies sind Byte- und
        /// Bitgröße. Bitgröße wird als Bit-Offset, also vom Byte-Anfang gesehen zurückgeliefert.
        /// </summary>
        /// <param name="hmiStructureEntry">Morph, dessen Größe bestimmt werden soll.</param>
        /// <returns>
        /// Temp: Byte-Offset für das Element vom Byteanfang an gemessen.
        /// Temp: Bit-Offset für das Element vom Bitanfang an gemessen.
        /// </returns>

        public override (int, int) CalculateSize(IHmiStructureEntry hmiStructureEntry)
        {
            // Returns (bytes, bits) occupied by the entry; the result is not aligned here.
            if (hmiStructureEntry?.DataTypeInfoService == null)
            {
                return (0, 0);
            }

            IDataTypeInfoService dataTypeService = hmiStructureEntry.DataTypeInfoService;
            // For strings, Length already holds the character payload; AdditionalLength is added
            // once per array element.
            int byteSize = hmiStructureEntry.Length;
            int bitSize = 0;

            switch ((InternalDataTypes)dataTypeService.InternalDataType)
            {
                case InternalDataTypes.Wstring:
                case InternalDataTypes.String:
                    byteSize += dataTypeService.AdditionalLength * hmiStructureEntry.ArrayCount;
                    break;
                case InternalDataTypes.Dtl:
                case InternalDataTypes.Lstring:
                    // For Dtl and Lstring, Length is doubled before the per-element overhead is
                    // added.
                    byteSize = (byteSize * 2) + dataTypeService.AdditionalLength * hmiStructureEntry.ArrayCount;
                    break;
                // Udt is a special case
                case InternalDataTypes.Udt:
                    // For a Udt, Length is used as it stands.
                    break;

                default:
                    // All other types use the fixed ByteCount of the type, ignoring Length.
                    byteSize = dataTypeService.ByteCount;
                    break;
            }

            // A zero byte size means a bit type, so its size is taken in bits. A negative BitCount
            // is treated as 0.
            if (byteSize <= 0)
            {
                // this is needed for base array calculations that contain bit entries.
                // a UDT always has positive byte count.

                IDataTypeBitInfoService hmiBitDataType = dataTypeService as IDataTypeBitInfoService;

                if (hmiBitDataType != null)
                {
                    bitSize = hmiBitDataType.BitCount >= 0 ? hmiBitDataType.BitCount : 0;
                }
            }

            return (byteSize, bitSize);
        }

        /// <summary>
        /// Bestimmt den offset-relevanten Alignment für ein gegebenes Element innerhalb eines UDTs.
        /// </summary>
        /// <param name="entry">Element, dessen Alignment bestimmt werden soll.</param>
        /// <returns>Das zum übergebenen Element gehörende Alignment.</returns>

        public override int GetOffsetAlignment(IHmiStructureEntry entry)
        {
            // Returns 0 for no alignment, 1 for a byte boundary, or 2 for an even byte.
            if (entry?.DataTypeInfoService == null)
            {
                return 0;
            }

            IDataTypeInfoService dataTypeService = entry.DataTypeInfoService;

            switch ((InternalDataTypes)dataTypeService.InternalDataType)
            {
                case InternalDataTypes.Real:
                case InternalDataTypes.Lreal:
                case InternalDataTypes.Int:
                case InternalDataTypes.Uint:
                case InternalDataTypes.Dint:
                case InternalDataTypes.Udint:
                case InternalDataTypes.String:
                case InternalDataTypes.Wstring:
                case InternalDataTypes.Lstring:
                case InternalDataTypes.Dtl:
                    return 2;
                // no alignment for these types

                case InternalDataTypes.Byte:
                case InternalDataTypes.Char:
                    return 1;

                // for arrays: alignment for arrays of bool or arrays <= 1 byte ('One Byte')
                // no alignment for bool in all other cases
                case InternalDataTypes.Bool:
                    // A single Bool may pack into the current byte, while a Bool array starts on a
                    // byte boundary.
                    return entry.ArrayCount > 1 ?
                        1 :
                        0;

                // for Udt: 
                // if size != 1 of the structure -> offsetAlignment

                case InternalDataTypes.Udt:
                    IHmiStructure structureType = entry.DataType.GetHmiBaseObject(entry.Context ) as IHmiStructure;

                    if (structureType != null)
                    {
                        // A UDT of at most one byte needs only byte alignment, whatever its own
                        // OffsetAlignment says.
                        if (dataTypeService.ByteCount <= 1)
                        {
                            // 1 byte ('One Byte') no alignment for the UDT
                            return 1;
                        }

                        return structureType.OffsetAlignment;

                       
                    }

                    // An unresolved structure type falls through to 0.
                    break;
            }

            return 0;
        }
    }
}
