using System;
using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.Tag
{
    /// <summary>
    /// Berechnet die Byte- und Bitgröße einer HMI-Tag-Konfiguration innerhalb
    /// einer UDT-Tag-Konfiguration.
    /// </summary>
    public abstract class UdtOffsetCalculatorBase : IUdtOffsetCalculator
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
        public abstract (int, int) CalculateTargetOffsetFromBase(IHmiStructureEntry baseEntry, IHmiStructureEntry targetEntry);

        /// <summary>
        /// Berechnet die Größe bestimmenden Offsets innerhalb eines UDTs. Dies sind Byte- und
        /// Bitgröße. Bitgröße wird als Bit-Offset, also vom Byte-Anfang gesehen zurückgeliefert.
        /// </summary>
        /// <param name="hmiStructureEntry">Morph, dessen Größe bestimmt werden soll.</param>
        /// <returns>
        /// Temp: Byte-Offset für das Element vom Byteanfang an gemessen.
        /// Temp: Bit-Offset für das Element vom Bitanfang an gemessen.
        /// </returns>
        public abstract (int, int) CalculateSize(IHmiStructureEntry hmiStructureEntry);

        /// <summary>
        /// Bestimmt den offset-relevanten Alignment für ein gegebenes Element innerhalb eines UDTs.
        /// </summary>
        /// <param name="entry">Element, dessen Alignment bestimmt werden soll.</param>
        /// <returns>Das zum übergebenen Element gehörende Alignment.</returns>
        public abstract int GetOffsetAlignment(IHmiStructureEntry entry);


        /// <summary>
        /// Gibt ein Tupel aus Bytesize und Bitsize zurück.  
        /// Sofern Bitsize >= 8, wird Bitsize und Bytesize reduziert bzw. erhöht.
        /// Sofern Offsetalignment der Alignment für dieses Element ist, wird Bytesize so angepasst, falls erforderlich,
        /// dass der Offset damit alignable ist.
        /// </summary>
        /// <remarks>
        /// Berechnet die Byte- und Bitgröße innerhalb eines UDTs-Tags. Bit-Größe wird ebenfalls Byte-orientiert und
        /// alignment-bedingt aufgerundet. <c>bitSize</c> wird mit maximal 7 zurückgeliefert.
        /// </remarks>
        /// <param name="byteSize">Byte-Größe vor der Alignment-Berechnung.</param>
        /// <param name="bitSize">Bit-Größe vor der Alignment-Berechnung.</param>
        /// <param name="offsetAlignment">Alignment für die Byte-Größe Berechnung</param>
        /// <returns>
        /// Byte-Größe innerhalb eines UDT-Tags vom Byte-Anfang.
        /// Bit-Größe innerhalb eines UDT-Tags vom Bit-Anfang.
        /// </returns>
        public virtual (int, int) CalculateAlignedOffset(int byteSize, int bitSize, int offsetAlignment)
        {
            // Whole bytes are carried out of bitSize first. Example: (2, 11) becomes (3, 3).
            if (bitSize >= 8)
            {
                byteSize += (bitSize / 8);
                bitSize %= 8;
            }

            // Alignment 0 leaves the bit part as it is, so bits can keep packing into the current
            // byte.
            if (offsetAlignment > 0)
            {
                // Any alignment makes a partly used byte count as full before rounding. Example:
                // (3, 3) with alignment 2 becomes (4, 0).
                if (bitSize > 0)
                {
                    ++byteSize;
                    bitSize = 0;
                }

                // Rounds up to a multiple of offsetAlignment. Example: 5 with alignment 2 becomes
                // 6.
                if ((byteSize % offsetAlignment) != 0)
                {
                    byteSize += offsetAlignment - (byteSize % offsetAlignment);
                }
            }

            return (byteSize, bitSize);
        }
    }
}
