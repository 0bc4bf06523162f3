using System;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Compiler.Interfaces.Trees.Coded;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.GlobalData
{
    // The part 053 namespace Siemens.Welrator.Safety.Convert, now in the same assembly, would hide System.Convert here.
    using Convert = global::System.Convert;
    /// <summary>
    /// Maps the values from the data structure to the db values calulated by CBACore.
    /// </summary>
    internal class GlobalFProgramCorrectionLinkCreator : IGlobalFProgramCorrectionLinkCreator
    {
        /// <summary>
        /// The value database for the data block type long.
        /// </summary>
        private readonly IValueDatabaseInstance<long> m_ValueDatabase;

        /// <summary>
        /// The correction block number.
        /// </summary>
        private readonly int m_CorrectionDataBlockNumber;

        /// <summary>
        /// Resolver which resolves interface member to data members.
        /// </summary>
        private readonly IDataMemberResolverWithCache m_DataMemberResolver;

        /// <summary>
        /// The dataBlockStructure .
        /// </summary>
        private readonly ICorrectionDbValueStructure m_DbValueStructure;

        /// <summary>
        /// Initializes a new instance of the <see cref="GlobalFProgramCorrectionLinkCreator"/> class
        /// </summary>
        /// <param name="valueDatabase">The value database</param>
        /// <param name="correctionDataBlockNumber">The correction block number</param>
        /// <param name="dbValueStructure">The database value structure</param>
        /// <param name="dataMemberResolver">The data member resolver</param>
        public GlobalFProgramCorrectionLinkCreator(IValueDatabase valueDatabase, int correctionDataBlockNumber, ICorrectionDbValueStructure dbValueStructure, IDataMemberResolverWithCache dataMemberResolver)
        {
            m_ValueDatabase = valueDatabase.GetTypeInstance<long>();
            m_CorrectionDataBlockNumber = correctionDataBlockNumber;
            m_DbValueStructure = dbValueStructure;
            m_DataMemberResolver = dataMemberResolver;
        }

        /// <inheritdoc cref="IGlobalFProgramCorrectionLinkCreator.MapCorrectionBlock(Siemens.Simatic.Safety.Interface.Trees.Coded.IGlobalFProgramJumpLabelCorrectionLink)" />
        public void MapCorrectionBlock(IGlobalFProgramJumpLabelCorrectionLink correctionLink)
        {
            // Map index for DInt data member containing the correction data block number in the global context
            m_DbValueStructure.SetCorrectionBlockNumberIndex(correctionLink.CorrectionBlockNumberIndex);
            // The index is converted to Int32 for the array lookup, so a value beyond Int32 range
            // throws OverflowException here.
            ICompileInterfaceMember numberMember = m_DbValueStructure.GlobalContextDIntMembers[Convert.ToInt32(correctionLink.CorrectionDbNumberIndex)];

            // DB number
            m_ValueDatabase.SetValue(numberMember, m_CorrectionDataBlockNumber, ValueDatabaseType.DataMember);

            // DB length
            ICompileInterfaceMember lengthMember = m_DbValueStructure.GlobalContextDIntMembers[Convert.ToInt32(correctionLink.CorrectionDbLengthIndex)];
            // The length is stored as a constant, unlike the block number, which is stored as a
            // data member value.
            m_ValueDatabase.SetValue(lengthMember, m_DbValueStructure.BlockByteLength, ValueDatabaseType.Constant);

            // Start for writing DB entries
            MapJumpLabelDbEntries(correctionLink);
        }

        /// <summary>
        ///  Map or jumplabel db entries.
        /// </summary>
        /// <param name="correctionLink">Coin to get the entries from.</param>
        private void MapJumpLabelDbEntries(IGlobalFProgramJumpLabelCorrectionLink correctionLink)
        {
            // Index for use in ref calls. This way we do not need to track the stuff and we are not allocating extra memory for a nested function.
            int indexForDataBlockPerJumpLabel = 0;
            // Both counters are passed by ref across all jump labels, so generated structure slots
            // are consumed in order and never reused; each enabled entry takes exactly one slot.
            int indexForDataMemberPerJumpLabel = 0;

            // Pair to store the next member in
            MemberEntryPair dbEntriesMemberPair = new MemberEntryPair
            {
                NextDbOffsetMember = m_DbValueStructure.GlobalContextDIntMembers[Convert.ToInt32(correctionLink.CorrectionStartOffsetInDbIndex)],
                OffsetForCurrentEntry = 0
            };

            // Only the linked list from the correction link is walked, and only when at least one
            // data member entry is enabled; otherwise no jump label entry is written and the start
            // offset member gets 0 below.
            if (correctionLink.HasNextEntry && correctionLink.CorrectionDataMemberEntries.Any(t => t.IsEnabled))
            {
                for (ICorrectionDataBlockEntry jumpLabelEntry = correctionLink.NextEntry; jumpLabelEntry != null; jumpLabelEntry = jumpLabelEntry.NextEntry)
                {
                    // Taken before the call so that the pointer of the previous enabled entry, or
                    // the start offset member for the first one, receives this entry's offset;
                    // disabled entries are skipped without breaking the chain.
                    MemberEntryPair lastJumpLabelEntryMemberPair = dbEntriesMemberPair;
                    if (jumpLabelEntry.IsEnabled)
                    {
                        // Map one jumplabel.
                        dbEntriesMemberPair = MapJumpLabelDbEntry(jumpLabelEntry, ref indexForDataBlockPerJumpLabel, ref indexForDataMemberPerJumpLabel);

                        // Write the offset for this jumplabel into the previous entry. 
                        m_ValueDatabase.SetValue(lastJumpLabelEntryMemberPair.NextDbOffsetMember, dbEntriesMemberPair.OffsetForCurrentEntry, ValueDatabaseType.Constant);
                    }
                }
            }

            // Write the end of the jump labels by setting the pointer to the next jumplabel => null
            m_ValueDatabase.SetValue(dbEntriesMemberPair.NextDbOffsetMember, 0, ValueDatabaseType.Constant);
        }

        /// <summary>
        ///  Map one jump label db entry.
        /// </summary>
        /// <param name="dbEntry">The inherited db entry.</param>
        /// <param name="indexForDataBlockPerJumpLabel">Index for data blocks per jump label.</param>
        /// <param name="indexForDataMemberPerJumpLabel">Index for data members per jump label.</param>
        /// <returns>Returns the pointer to the next Db entry in the DataBlock.</returns>
        private MemberEntryPair MapJumpLabelDbEntry(ICorrectionDataBlockEntry dbEntry, ref int indexForDataBlockPerJumpLabel, ref int indexForDataMemberPerJumpLabel)
        {
            // One jump label entry is constant in the db i.e. the values will be the same for all protected dependencies.
            ICompileInterfaceMember[] members = m_DbValueStructure.GetDbEntryCompileInterfaceMembers(indexForDataBlockPerJumpLabel);

            // Update index for next use.
            indexForDataBlockPerJumpLabel++;

            // The block and interface length does not change:
            // Block Number and length
            ICompileInterfaceMember dataBlockNumberMember = members[0];
            // The offset is read before the values are set because it is what the previous entry's
            // next pointer must hold, e.g. an entry starting at byte 24 makes the previous pointer
            // 24.
            int currentEntryAbsoluteOffset = m_DataMemberResolver.ResolveDataMember(dataBlockNumberMember).AbsoluteOffset;
            m_ValueDatabase.SetValue(dataBlockNumberMember, dbEntry.DataBlock.BlockNumber, ValueDatabaseType.DataMember);
            ICompileInterfaceMember dataBlockLengthMember = members[1];
            m_ValueDatabase.SetValue(dataBlockLengthMember, dbEntry.DataBlock.BlockInterface.ByteLength, ValueDatabaseType.Constant);

            ICompileInterfaceMember dbValueMemberOffsetMember = members[2];
            // Offsets of the protected data block must be valid before its members are resolved
            // below; a failing calculation aborts with the block's error text rather than writing
            // wrong offsets.
            if (!dbEntry.DataBlock.BlockInterface.TryCalculateOffsets(out MultiLanguageString blockErrors))
            {
                // The error text is appended so the failing block's messages reach the caller
                // unchanged.
                throw new InvalidOperationException("Offsets cannot be calculated due to errors. " + blockErrors);
            }

            // To jump labels are the same, i.e. the same number of protection of dependencies is happening in this correction block.
            // Hence, the global pointers to the start address of the jump dbEntry and the next entry are constant as well
            MapValueEntriesForDb(dbEntry.FirstDataMemberEntry, dbValueMemberOffsetMember, ref indexForDataMemberPerJumpLabel);

            // The next entry pointer is at index 3 in the generation array.
            ICompileInterfaceMember nextEntryPointerMember = members[3];

            // Define how to get to this pointer next time.
            return new MemberEntryPair()
            {
                NextDbOffsetMember = nextEntryPointerMember,
                OffsetForCurrentEntry = currentEntryAbsoluteOffset
            };
        }

        /// <summary>
        /// Map the value entries for a single jump label db entry.
        /// </summary>
        /// <param name="firstDataMemberEntry">The start data member entry.</param>
        /// <param name="firstMemberInterfaceMember">The first compile interface member.</param>
        /// <param name="indexForDataMemberPerJumpLabel">The index to use for load the correct DBStructure.</param>
        private void MapValueEntriesForDb(ICorrectionDataMemberNextEntry firstDataMemberEntry, ICompileInterfaceMember firstMemberInterfaceMember, ref int indexForDataMemberPerJumpLabel)
        {
            // Pair for pointer to next and current entry
            MemberEntryPair dbEntriesMemberPair = new MemberEntryPair
            {
                NextDbOffsetMember = firstMemberInterfaceMember,

                // Set to start to write the offset 0 after the loop to the next entry pointer of the jump label.
                OffsetForCurrentEntry = 0
            };

            // Declared outside the loop; the walk starts at NextEntry, so the first data member
            // entry itself is a list head and is never mapped.
            ICorrectionDataMemberEntry dataMemberEntry;
            for (dataMemberEntry = firstDataMemberEntry.NextEntry; dataMemberEntry != null; dataMemberEntry = dataMemberEntry.NextEntry)
            {
                // Same chaining as for jump labels: the pointer of the last enabled entry, or the
                // jump label's offset member when none came before, gets the current entry's
                // offset.
                MemberEntryPair lastDataMemberNextOffsetPair = dbEntriesMemberPair;

                // Disabled entries neither consume a structure slot nor appear in the chain.
                if (dataMemberEntry.IsEnabled)
                {
                    // Get pointer for the next member and the offset of the current
                    dbEntriesMemberPair = MapDbValueEntry(dataMemberEntry, ref indexForDataMemberPerJumpLabel);

                    // Write next entry pointer value of the last member entry
                    m_ValueDatabase.SetValue(lastDataMemberNextOffsetPair.NextDbOffsetMember, dbEntriesMemberPair.OffsetForCurrentEntry, ValueDatabaseType.Constant);
                }
            }

            // Write 0 as offset for next entry to the pointer valid for the last entry
            m_ValueDatabase.SetValue(dbEntriesMemberPair.NextDbOffsetMember, 0, ValueDatabaseType.Constant);
        }

        /// <summary>
        ///  Map one db value entry. I.e. for use in the data block.
        /// </summary>
        /// <param name="valueEntry">The entry to map.</param>
        /// <param name="indexForDataMemberPerJumpLabel">The member index, to get the right index in the DBStructure.</param>
        /// <returns>Returns the offset for next dbEntry pointer and the offset the current entry.</returns>
        private MemberEntryPair MapDbValueEntry(ICorrectionDataMemberEntry valueEntry, ref int indexForDataMemberPerJumpLabel)
        {
            // Slot index is shared across all jump labels, so value entries of later jump labels
            // continue after those of earlier ones.
            ICompileInterfaceMember[] valueInterfaceMembers = m_DbValueStructure.GetDbValueCompileInterfaceMembers(indexForDataMemberPerJumpLabel);

            // Update index for next use.
            indexForDataMemberPerJumpLabel++;

            //Fetch values
            ICompileInterfaceMember globalValueCompileMember = valueEntry.GlobalValue.CompileIntefaceMember;
            // The resolved member gives the global value's position and size within the global
            // data block.
            IFDataMember globalValueDataMember = m_DataMemberResolver.ResolveDataMember(globalValueCompileMember);

            // This is the offset of the global value in its own block, while the offset returned
            // below is that of the correction entry in the correction block.
            int globalValueAbsoluteOffset = globalValueDataMember.AbsoluteOffset;
            // The length comes from the resolved data member, not from the compile interface
            // member.
            int byteLength = globalValueDataMember.ByteLength;

            //Write offset to global value
            WriteOffsetOfGlobalDataInGlobalDataBlock(out int dbValueMemberOffset, valueInterfaceMembers, globalValueAbsoluteOffset);

            //Write length to global value
            WriteByteLengthOfGlobalData(valueInterfaceMembers, byteLength);

            //Write correction value
            WriteCorrectionValuesForCorrection(valueEntry, valueInterfaceMembers);

            // Index 3 of the value structure is the next pointer, filled by the caller once the
            // next enabled entry is known, or set to 0 when this is the last.
            ICompileInterfaceMember nextEntryPointerMember = valueInterfaceMembers[3];
            return new MemberEntryPair
            {
                NextDbOffsetMember = nextEntryPointerMember,
                OffsetForCurrentEntry = dbValueMemberOffset
            };
        }

        /// <summary>
        /// Write the absolute offset of the global member in the global datablock to the struct member responsible for holding the offset to the global data.
        /// </summary>
        /// <param name="dbValueMemberOffset">The absolute offset of the global data member.</param>
        /// <param name="valueInterfaceMembers">Compile interface members for the value.</param>
        /// <param name="globalValueMembeAbsoluteOffset">The global value member's absolute offset.</param>
        private void WriteOffsetOfGlobalDataInGlobalDataBlock(out int dbValueMemberOffset, ICompileInterfaceMember[] valueInterfaceMembers, int globalValueMembeAbsoluteOffset)
        {
            // Write the offset of the corresponding global data member in our global datablock value.
            ICompileInterfaceMember offsetMember = valueInterfaceMembers[0];
            // The entry's own offset is taken from the first member of the value structure, so
            // chain pointers point at the start of each entry.
            dbValueMemberOffset = m_DataMemberResolver.ResolveDataMember(offsetMember).AbsoluteOffset;
            m_ValueDatabase.SetValue(offsetMember, globalValueMembeAbsoluteOffset, ValueDatabaseType.DataMember);
        }

        /// <summary>
        /// Write the value of the length of the global data to the respective struct member.
        /// </summary>
        /// <param name="valueInterfaceMembers">Compile interface members for the value.</param>
        /// <param name="byteLength">The global value's byte length member.</param>
        private void WriteByteLengthOfGlobalData(ICompileInterfaceMember[] valueInterfaceMembers, int byteLength)
        {
            // Index 1 of the value structure holds the byte length.
            ICompileInterfaceMember byteLengthMember = valueInterfaceMembers[1];
            m_ValueDatabase.SetValue(byteLengthMember, byteLength, ValueDatabaseType.DataMember);
        }

        /// <summary>
        /// Write the protected value needed in for the correction to the respective struct member.
        /// </summary>
        /// <param name="valueEntry">The entry for which the correct value should be fetched.</param>
        /// <param name="valueInterfaceMembers">Compile interface members for the value.</param>
        private void WriteCorrectionValuesForCorrection(ICorrectionDataMemberEntry valueEntry, ICompileInterfaceMember[] valueInterfaceMembers)
        {
            //Write correction value
            int correctionValue = Convert.ToInt32(valueEntry.CorrectionValue.CorrectionValue());
            // Index 2 holds the correction value; Convert.ToInt32 throws OverflowException when
            // the value does not fit in 32 bits.
            ICompileInterfaceMember correctionValueMember = valueInterfaceMembers[2];
            m_ValueDatabase.SetValue(correctionValueMember, correctionValue, ValueDatabaseType.DataMember);
        }

        /// <summary>
        /// Saves the structure of a entry in the db
        /// </summary>
        private struct MemberEntryPair
        {
            /// <summary>
            /// Member whose value is filled with the offset of the following entry, or 0 at the end
            /// of the chain.
            /// </summary>
            public ICompileInterfaceMember NextDbOffsetMember { get; set; }

            /// <summary>
            /// Offset of this entry within the correction block; 0 marks the list end when no entry
            /// was mapped.
            /// </summary>
            public int OffsetForCurrentEntry { get; set; }
        }
    }
}
