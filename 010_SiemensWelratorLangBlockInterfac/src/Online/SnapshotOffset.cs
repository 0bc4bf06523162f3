/*
 * Holds one value's parameter area, bit offset and bit size, with Empty as the placeholder for no
 * position.
 */
using System;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;

namespace Siemens.Welrator.Lang.BlockInterface.Online
{
    struct SnapshotOffset
    {
        public ParameterArea Remanence { get; }
        public Int32 Offset { get; }
        public Int32 BitSize { get; }

        public Boolean HasOffset
        {
            // Only the area decides this: a zero area means no offset, whatever Offset and BitSize
            // hold.
            get { return (Int32)Remanence != 0; }
        }

        public SnapshotOffset(ParameterArea remanence, Int32 offset, Int32 bitSize)
        {
            Remanence = remanence;
            Offset = offset;
            BitSize = bitSize;
        }

        /// <summary>
        /// Offset and BitSize are -1 here.
        /// </summary>
        public static SnapshotOffset Empty = new SnapshotOffset(ParameterArea.None, -1, -1);
    }
}
