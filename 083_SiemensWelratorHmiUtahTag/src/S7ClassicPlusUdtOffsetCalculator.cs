using System;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.Utils.ObjectModels;
using static Siemens.Welrator.Hmi.Utah.Common.Utils.Helpers.ExceptionHelper;
using static Siemens.Welrator.Hmi.Utah.Common.Utils.Helpers.XslInternalUtil;

namespace Siemens.Welrator.Hmi.Utah.Tag
{

    /// <summary>
    /// Berechnet die Offsetbestimmende Größe eines Elements innerhalb eine UDTs
    /// und den Alignment-Wert, der für das Element abhängig von der Größe des
    /// Parents verwendet wird.
    /// </summary>
    public class S7ClassicPlusUdtOffsetCalculator : UdtOffsetCalculatorBase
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
             // Same as the other families, except that after an array or UDT the next member is
             // forced to an even byte.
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
                // Math.Max(2, ...) means that even a following Bool starts on an even byte here.
                offsetAlignment = Math.Max(2, offsetAlignment); ;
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
            // Sizes are normalized at the end like the 200 SMART variant, so bits carry into
            // bytes.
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
                    byteSize += dataTypeService.AdditionalLength * hmiStructureEntry.ArrayCount;
                    break;
                case InternalDataTypes.String:
                    // For String arrays with an odd element size, one padding byte is added per
                    // element. Example: Length 9, ArrayCount 3 gives element size 3, so 3 more
                    // bytes.
                    if (IsArrayWithOddElementSize(hmiStructureEntry))
                    {
                        byteSize += hmiStructureEntry.ArrayCount;                             // each array element needs one more byte for alignment
                    }

                    byteSize += dataTypeService.AdditionalLength * hmiStructureEntry.ArrayCount;
                    break;
                case InternalDataTypes.Dtl:
                case InternalDataTypes.Lstring:
                    byteSize = (byteSize * 2) + dataTypeService.AdditionalLength * hmiStructureEntry.ArrayCount;
                    break;
                // Udt is a special case
                case InternalDataTypes.Udt:
                    break;
                default:
                    byteSize = dataTypeService.ByteCount;
                    break;
            }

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


            // Any array, or an entry in a different FB section, always starts on an even byte,
            // before the type is looked at.
            if ((entry.ArrayCount > 1) || entry.IsDifferentFBSection())
            {
                return 2;
            }

            IDataTypeInfoService dataTypeService = entry.DataTypeInfoService;

            switch ((InternalDataTypes)dataTypeService.InternalDataType)
            {
                case InternalDataTypes.String:
                case InternalDataTypes.Real:
                case InternalDataTypes.Lreal:
                case InternalDataTypes.Int:
                case InternalDataTypes.Uint:
                case InternalDataTypes.Dint:
                case InternalDataTypes.Udint:
                case InternalDataTypes.Wstring:
                case InternalDataTypes.Lstring:
                case InternalDataTypes.Dtl:
                // Unlike the other families, a UDT here always aligns to 2, whatever its size.
                case InternalDataTypes.Udt:
                    return 2;

                // no alignment for these types

                case InternalDataTypes.Byte:
                case InternalDataTypes.Char:
                    return 1;

                // no alignment for bool
                case InternalDataTypes.Bool:
                    // A Bool that is not in an array gets no alignment and may share a byte with
                    // earlier bits.
                    return 0;

                default:
                    return 0;
            }
        }

        /// <summary>
        /// The element size uses integer division, Length / ArrayCount. Entries with an empty
        /// handle, or with ArrayCount of 1 or less, are never counted as odd.
        /// </summary>
        private static bool IsArrayWithOddElementSize(IHmiStructureEntry hmiStructureEntry)
        {
            if (hmiStructureEntry is IHmiStructureEntry)
            {
                if (!hmiStructureEntry.Handle.IsEmpty && hmiStructureEntry.ArrayCount > 1)
                {
                    return hmiStructureEntry.Length / hmiStructureEntry.ArrayCount % 2 != 0;
                }
            }

            return false;
        }
    }
}
