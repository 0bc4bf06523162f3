/*
 * Holds one immutable sub-record of a global-context local access, made of an item type, a length,
 * a position in the DB field and an offset, all fixed at construction. CalculateFbOffset turns a
 * position inside the record into an offset by adding Offset after a range check. Equality
 * compares the item type, length and position, and the hash is the position, so equal records hash
 * alike.
 */
using Siemens.Welrator.Safety.Interface.DataContracts;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using System;
using System.Diagnostics;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.GlobalData.Records
{
    [DebuggerDisplay("{RECORD[{Position:X04}] O={Offset:X04} L={Length:X04}: {ItemType},nq}")]
    internal class GlobalContextLocalAccessSubRecord : IGlobalContextLocalAccessSubRecord, IEquatable<GlobalContextLocalAccessSubRecord>
    {
        public GlobalContextLocalAccessSubRecord(GlobalContextLocalAccessSubItemType itemType, int length, int position, uint offset)
        {
            ItemType = itemType;
            Length = length;
            Offset = offset;
            Position = position;
        }

        #region Properties

        public GlobalContextLocalAccessSubItemType ItemType { get; }
        public int Length { get; }
        public uint Offset { get; }

        /// <summary>
        /// Position in DB field
        /// </summary>
        public int Position { get; }

        #endregion

        public uint CalculateFbOffset(uint pos)
        {
            // pos is uint and Length is int, so both widen to long, and a Length of zero or less
            // rejects every pos. With Offset 0x10 and Length 4, pos 2 returns 0x12 and pos 4
            // throws.
            if (pos >= Length)
            {
                throw new ArgumentOutOfRangeException(nameof(pos));
            }

            return pos + Offset;
        }

        #region IEquatable<GlobalContextLocalAccessSubRecord> members

        public bool Equals(GlobalContextLocalAccessSubRecord other)
        {
            return other != null &&
                   ItemType == other.ItemType &&
                   Length == other.Length &&
                   Position == other.Position;
        }

        #endregion

        #region Object override

        public override bool Equals(object obj)
        {
            return Equals(obj as GlobalContextLocalAccessSubRecord);
        }

        public override int GetHashCode()
        {
            return Position;
        }

        #endregion
    }
}
