/*
 * Holds one conversion entry: its index, a byte index, its direction and the set of diverse
 * channels assigned to it, each set once in the constructor through get-only properties.
 */
using System;
using System.Collections.Generic;
using Diag = System.Diagnostics;
using Siemens.Welrator.Safety.Interface.FOM.SafetyDiversity;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.ElementCreation
{
    public class QConvertInfo
    {
        public uint QConvertIndex { get; }

        public uint ByteIndexInProfisafeArraay { get; }

        public HashSet<IDiverseFChannel> AssignedChannels { get; }

        public DirectionType DirectionType { get; }

        public QConvertInfo(uint byteIndexInProfisafeArraay,
                            IEnumerable<IDiverseFChannel> assignedChannels,
                            uint qConvertIndex,
                            DirectionType directionType)
        {
            DirectionType = directionType;

            QConvertIndex = qConvertIndex;
            // The channels are copied into a new set, so duplicates collapse and later changes to
            // the passed sequence do not show here. A null sequence makes the HashSet constructor
            // throw ArgumentNullException.
            AssignedChannels = new HashSet<IDiverseFChannel>(assignedChannels);
            ByteIndexInProfisafeArraay = byteIndexInProfisafeArraay;
        }
    }
}
