/*
 * Holds one immutable sub-record that ties an item type and a position in the DB field to a
 * compile-interface member, all fixed at construction. Equality compares all three and hands the
 * member comparison to the member's own Equals. The hash is only the position, which equal records
 * share.
 */
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.DataContracts;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using System;
using System.Diagnostics;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.GlobalData.Records
{
    [DebuggerDisplay("RECORD[{Position: X04}] M={CorrectionMember.Name},nq")]
    internal class GlobalContextLocalAccessSubRecordSimpleMember : IGlobalContextLocalAccessSubRecordSimpleMember, IEquatable<GlobalContextLocalAccessSubRecordSimpleMember>
    {
        public GlobalContextLocalAccessSubRecordSimpleMember(GlobalContextLocalAccessSubItemType itemType, int position, ICompileInterfaceMember correctionMember)
        {
            // Rejecting a null member here lets Equals call CorrectionMember.Equals without
            // checking for null first.
            if (correctionMember == null)
            {
                throw new ArgumentNullException("correctionMember");
            }

            ItemType = itemType;
            Position = position;
            CorrectionMember = correctionMember;
        }

        #region Properties

        public GlobalContextLocalAccessSubItemType ItemType { get; }

        /// <summary>
        /// Position in DB field
        /// </summary>
        public int Position { get; }

        public ICompileInterfaceMember CorrectionMember { get; }

        #endregion

        #region IEquatable<GlobalContextLocalAccessSubRecordSimpleMember> members

        public bool Equals(GlobalContextLocalAccessSubRecordSimpleMember other)
        {
            return other != null &&
                   ItemType == other.ItemType &&
                   Position == other.Position &&
                   CorrectionMember.Equals(other.CorrectionMember);
        }

        #endregion

        #region Object override

        public override bool Equals(object obj)
        {
            return Equals(obj as GlobalContextLocalAccessSubRecordSimpleMember);
        }

        /// <summary>
        /// Records at the same position with different item types or members share this hash. In
        /// hashed collections, Equals then tells them apart.
        /// </summary>
        public override int GetHashCode()
        {
            return Position;
        }

        #endregion
    }
}
