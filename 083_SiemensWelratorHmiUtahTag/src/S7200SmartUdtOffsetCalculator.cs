using System;
using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.Tag
{
    /// <summary>
    /// Berechnet die Offsetbestimmende Größe eines Elements innerhalb eine UDTs
    /// und den Alignment-Wert, der für das Element abhängig von der Größe des
    /// Parents verwendet wird.
    /// </summary>
    public class S7200SmartUdtOffsetCalculator : UdtOffsetCalculatorBase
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

            // Same rules as the internal calculator: the target's alignment, raised to at least 1
            // after an array or UDT.
            if ((baseEntry?.DataTypeInfoService == null) ||  (targetEntry?.DataTypeInfoService == null))
            {
                return (0, 0);
            }

            var size = this.CalculateSize(baseEntry);
            int byteOffset = size.Item1;
            int bitOffset = size.Item2;
            int offsetAlignment = this.GetOffsetAlignment(targetEntry);

            if ((baseEntry.ArrayCount > 1) ||
                ((InternalDataTypes)baseEntry.DataTypeInfoService.InternalDataType == InternalDataTypes.Udt))
            {
                offsetAlignment = Math.Max(1, offsetAlignment); ;
            }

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

            // Unlike the internal calculator, the size is normalized at the end, so bits of 8 or
            // more are carried into bytes.
            if (hmiStructureEntry?.DataTypeInfoService == null)
            {
                return (0, 0);
            }

            IDataTypeInfoService dataTypeService = hmiStructureEntry.DataTypeInfoService;
            int byteSize = hmiStructureEntry.Length;
            int bitSize = 0;

            switch ((InternalDataTypes)dataTypeService.InternalDataType)
            {
                case InternalDataTypes.Wstring:
                case InternalDataTypes.String:
                    // Strings add AdditionalLength once per array element.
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
                    break;
                default:
                    byteSize = dataTypeService.ByteCount;
                    break;
            }

            // A zero byte size means a bit type, so its size is taken in bits. A negative BitCount
            // counts as 0.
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

            // With alignment 0, only the carry applies. Example: (0, 10) becomes (1, 2).
            return this.CalculateAlignedOffset(byteSize, bitSize, 0);
        }

        /// <summary>
        /// Bestimmt den offset-relevanten Alignment für ein gegebenes Element innerhalb eines UDTs.
        /// </summary>
        /// <param name="entry">Element, dessen Alignment bestimmt werden soll.</param>
        /// <returns>Das zum übergebenen Element gehörende Alignment.</returns>
        public override int GetOffsetAlignment(IHmiStructureEntry entry)
        {

            if (entry?.DataTypeInfoService == null)
            {
                return 0;
            }

            IDataTypeInfoService dataTypeService = entry.DataTypeInfoService;

            switch ((InternalDataTypes)dataTypeService.InternalDataType)
            {
                // Only this family treats String by kind: external strings align to a byte, all
                // others to an even byte.
                case InternalDataTypes.String:
                    if (dataTypeService.IsExternalStringType())
                        return 1;
                    else
                        return 2;
                case InternalDataTypes.Real:
                case InternalDataTypes.Lreal:
                case InternalDataTypes.Int:
                case InternalDataTypes.Uint:
                case InternalDataTypes.Dint:
                case InternalDataTypes.Udint:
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
                    // A single Bool packs into bits, while a Bool array starts on a byte boundary.
                    return entry.ArrayCount > 1 ?
                        1 :
                        0;

                // for Udt: 
                // if size != 1 of the structure -> offsetAlignment

                case InternalDataTypes.Udt:
                    IHmiStructure structureType = entry.DataType.GetHmiBaseObject(entry.Context) as IHmiStructure;

                    if (structureType != null)
                    {
                        // A UDT of one byte or less needs only byte alignment.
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
