/*
 * Links one correction block context group to its correction data member entries and data block
 * entries, and can chain to a following data block entry. The four index properties read their
 * values from the group on every access, so they always match the group's current values. Callers
 * must check HasNextEntry before reading NextEntry, because reading it with no entry set throws.
 */
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.GlobalData
{
    class GlobalFProgramJumpLabelCorrectionLink : IGlobalFProgramJumpLabelCorrectionLink
    {
        public GlobalFProgramJumpLabelCorrectionLink(ICorrectionBlockContextGroup correctionBlockContextGroup, IEnumerable<ICorrectionDataMemberEntry> correctionDataMemberEntries, 
            IEnumerable<ICorrectionDataBlockEntry> correctionDataBlockEntries)
        {
            CorrectionBlockContextGroup = correctionBlockContextGroup;
            CorrectionDataMemberEntries = correctionDataMemberEntries;
            CorrectionDataBlockEntries = correctionDataBlockEntries;
        }

        public ICorrectionBlockContextGroup CorrectionBlockContextGroup { get; }
        /// <summary>
        /// The block number is exposed under an "Index" name but comes from the group's
        /// CorrectionBlockNumber.
        /// </summary>
        public uint CorrectionBlockNumberIndex => CorrectionBlockContextGroup.CorrectionBlockNumber;
        public uint CorrectionDbNumberIndex => CorrectionBlockContextGroup.CorrectionDbNumberIndex;
        public uint CorrectionDbLengthIndex => CorrectionBlockContextGroup.CorrectionDbLengthIndex;
        public uint CorrectionStartOffsetInDbIndex => CorrectionBlockContextGroup.CorrectionStartOffsetInDbIndex;
        public IEnumerable<ICorrectionDataMemberEntry> CorrectionDataMemberEntries { get; }
        public IEnumerable<ICorrectionDataBlockEntry> CorrectionDataBlockEntries { get; }
        private ICorrectionDataBlockEntry m_NextDbEntry;
        /// <summary>
        /// The entry counts as present only while the backing field is non-null.
        /// </summary>
        public bool HasNextEntry => m_NextDbEntry != null;

        public ICorrectionDataBlockEntry NextEntry
        {
            get
            {
                if (!HasNextEntry)
                {
                    throw new InvalidOperationException("This GlobalFProgramJumpLabelCorrectionLink has no NextEntry");
                }

                return m_NextDbEntry;
            }
            // Assigning null is allowed; it clears the link, so HasNextEntry becomes false and a
            // later read of NextEntry throws.
            set => m_NextDbEntry = value;
        }
    }
}
