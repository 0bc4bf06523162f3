/*
 * Builds the rows of the marker-area view of a cross-reference grid from the tags and pointers the
 * current program uses. ExecuteQuery checks that the target program exists and applies the filter.
 * It then has GetMemoryTagsAndPointers and FillMemoryStructure merge used marker tags and marker
 * pointers from the ident query service into the raw list m_MTags. MakeDomainGridObjects folds
 * that raw list into one structure per byte, using the Add, Update and CreateNewEAMStructures
 * helpers chosen by operand width and the cursor m_ConditionedListIdx. SetGridAttributes then
 * wraps the folded structures as IQMObject rows in m_ObjectList, which Lookup and FindDeep search
 * by tag name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Siemens.Automation.DomainModel;
using Siemens.Automation.DomainServices;
using Siemens.Automation.FrameApplication;
using FindReplace = Siemens.Automation.FrameApplication.FindReplace;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.UI.Controls.Grid;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.PlcLanguages.PLCrossRef.IdentInfo.ImplUsingIdentManager;

namespace Siemens.Welrator.PlcLanguages.PLCrossRef
{
    /// <summary>
    /// Marker-area collection built on CollectionBase, which supplies the policy, the frame
    /// information, the filter and the row list this class fills and searches.
    /// </summary>
    internal class MemoryCollection : CollectionBase
    {
         /// <summary>
         /// Raw, unmerged structures for one query, filled by FillMemoryStructure with tag and
         /// pointer entries and read once by MakeDomainGridObjects. ExecuteQuery clears it after
         /// conversion, so it is empty between queries. Being readonly and set here, it is never
         /// null.
         /// </summary>
         private readonly List<IQMStructure> m_MTags = new List<IQMStructure>();

         /// <summary>
         /// Keeps the factory for frame access, tag change registration and row creation, and
         /// starts with a fresh IQMFilterLogic whose settings are filled from Filter only when
         /// ExecuteQuery runs.
         /// </summary>
         internal MemoryCollection(string policy, FrameInformation fi, MemoryFactory memoryFactory)
            : base(policy, fi)
         {
            // The factory is needed before any query, because ExecuteQuery reads the target
            // program through MemoryFactory.FrameInformation before anything else.
            MemoryFactory = memoryFactory;
            // FilterLogic is read throughout the conversion helpers, so it must be set before
            // ExecuteQuery; a caller may replace it through the setter.
            FilterLogic = new IQMFilterLogic();
         }

        /// <summary>
        /// Gets or sets the filter logic.
        /// </summary>
        /// <value>The filter logic.</value>
        internal IQMFilterLogic FilterLogic { get; set; }

        /// <summary>
        /// Source of the frame information checked in ExecuteQuery, the target of
        /// RegisterForTagChanges for each referenced tag, and a constructor argument for every
        /// IQMObject row.
        /// </summary>
        private MemoryFactory MemoryFactory { get; set; }


        /// <summary>
        /// The ExecuteQuery.
        /// </summary>
        public override void ExecuteQuery()
        {
            // Leaves without touching m_ObjectList when there is no target program or it is
            // deleted or being deleted, so no service query runs against a vanishing program.
            if (MemoryFactory.FrameInformation.TargetProgram == null || MemoryFactory.FrameInformation.TargetProgram.IsDeleted || MemoryFactory.FrameInformation.TargetProgram.IsDeleting)
            {
                return;
            }
            
            // Loaded first because SetGridAttributes hands m_Mnemonic to every IQMObject it
            // creates.
            GetMnemonic();
            // With no Filter, FilterLogic keeps whatever settings it already holds, which are the
            // ones of the constructor on the first query.
            if (Filter != null)
            {
                FilterLogic.CreateFilterSettings(Filter);
            }

            // not a used address filter set, leave!
            if (!FilterLogic.ViewFilterOptions.UsedAddresses)
            {
                return;
            }

            // no area assignment was selected, leave!
            if (!FilterLogic.AssignmentFilterObject.MemoryChecked)
            {
                return;
            }
            // Fills m_MTags with merged tag and pointer structures; that method repeats the
            // MemoryChecked test, so it stays safe to call from elsewhere.
            GetMemoryTagsAndPointers();
            // Stays null when nothing was collected, and SetGridAttributes then adds no rows.
            List<IQMStructure> domainList = null;

            // The null test never fails for this readonly field; the count test skips conversion
            // for an empty raw list.
            if (m_MTags != null && m_MTags.Count != 0)
            {
                // The filter values are turned into marker terms before conversion, since
                // CreateNewEAMStructures and the Update helpers consult
                // FilterLogic.IsMemoryFilterSet while rows are built.
                FilterLogic.TransformFilterValues(SimaticAddressRange.Marker);
                domainList = MakeDomainGridObjects(m_MTags);
                // The folded rows are new structures with cloned arrays made by
                // CreateNewEAMStructures, so clearing the raw list here readies the next query
                // without emptying domainList's own rows.
                m_MTags.Clear();
            }
            SetGridAttributes(domainList);
         }  

        /// <summary>
        /// Gathers the two data sources, used marker tags and marker pointers, and hands both to
        /// FillMemoryStructure, which merges them into m_MTags.
        /// </summary>
        private void GetMemoryTagsAndPointers()
        {
            if (!FilterLogic.AssignmentFilterObject.MemoryChecked)
            {
                return;
            }

            IEnumerable referencedTags;
            var memoryAccessors = FilterLogic.AssignmentFilterObject.Memory.Values;
            // Asks for used tags of the marker type limited to the selected memory accessors;
            // referencedTags can come back null, which FillMemoryStructure tolerates.
            bool bResult = FrameInformation.IdentQueryService.TryGetUsedTagsOfTypeMarker(memoryAccessors, out referencedTags);

            SortedList<int, IQMStructure> pointerStructureList;
            // Pointers are gathered even when the tag query failed, so a program whose marker use
            // comes only from pointers still shows rows.
            GetMarkerPointerStructureList(out pointerStructureList);

            // Merging runs when either source gave data; with a failed tag query and no pointers,
            // m_MTags stays empty.
            if (bResult || pointerStructureList.Count > 0)
            {
                FillMemoryStructure(referencedTags, pointerStructureList);
            }
        }

        /// <summary>
        /// Collects every marker pointer used in any code block, keyed by address so the SortedList
        /// keeps them in ascending key order for the merge walk in FillMemoryStructure. The list is
        /// created first, so on a failed block query the caller still gets an empty list, never
        /// null.
        /// </summary>
        private void GetMarkerPointerStructureList(out SortedList<int, IQMStructure> structureList)
        {
            structureList = new SortedList<int, IQMStructure>();

            IEnumerable codeBlocks;
            bool bResult = FrameInformation.IdentQueryService.TryGetAllCodeBlocks(out codeBlocks);

            if (!bResult)
            {
                return;
            }

            // Each block has its own ident manager, so pointers are read block by block and pooled
            // into one list.
            foreach (ICoreObject correspondingBlock in codeBlocks)
            {
                IIdentManagerExternal identManager = IdentHelpers.GetIdentManager(correspondingBlock);

                // The registration is disposed at the end of each block, so at most one block's
                // ident manager is registered at a time, and services are not synchronized during
                // the read.
                using (identManager.Register(IdentManagerRegisterMode.DoNotSynchronizeWithServices))
                {
                    IEnumerable<IConstant> pointers;
                    // A block whose pointer query fails is skipped, and the remaining blocks are
                    // still read.
                    bResult = FrameInformation.IdentQueryService.TryGetUsedPointers(identManager, out pointers);

                    if (!bResult)
                    {
                        continue;
                    }

                    foreach (var pointer in pointers)
                    {
                        // Only marker pointers are kept; pointers into other areas never reach the
                        // list.
                        if (IdentHelpers.IsMarker(pointer))
                        {
                            AddToPointerStructureList(ref structureList, pointer);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Turns one pointer value into a one-bit structure: byte number, bit number and area come
        /// from IOAddress, the bit is written into layer 1 of TargetBitMask, the width slot says
        /// Bit, and the bit's CoreObjectRef cell is null because a pointer has no tag object.
        /// </summary>
        private void AddToPointerStructureList(ref SortedList<int, IQMStructure> structureList, IConstant pointer)
        {
            // Pointer value cast to int before IOAddress splits it into byte, bit and area type.
            var value = (int)IdentHelpers.GetPointerValue(pointer);

            var offset = IOAddress.GetByteNr(value);
            var bitNr = IOAddress.GetBitNr(value);
            var type = IOAddress.GetIoType(value);

            var e = new IQMStructure();

            // Layer 1 holds pointer bits and layer 0 tag bits, with the cell value equal to its
            // bit number; a pointer to bit 5 stores 5 in cell [1, 0, 5].
            e.TargetBitMask[1, 0, bitNr] = bitNr;
            e.TargetByteNr = offset;
            // Width slot 0 column 1 is what MakeDomainGridObjects reads as the operand width, so
            // this entry is folded as a bit access.
            e.TargetWidthMask[0, 1] = (int)OperandWidth.Bit;
            e.TargetRange = type;
            e.CoreObjectRef[bitNr] = null;

            // The key leaves out the area type, so pointers with the same address share one key.
            var addressKey = IOAddress.GetAddressExcludedIoType(value);

            // Duplicate keys keep the first structure added; a second pointer at the same address
            // from another block adds nothing.
            if (!structureList.ContainsKey(addressKey))
            {
                structureList.Add(addressKey, e);
            }
        }

        /// <summary>
        /// Merges tags and pointers into m_MTags. Each marker tag becomes a structure; the sorted
        /// pointer list is then walked, putting pointers below the tag's byte into m_MTags ahead of
        /// it, merging a pointer at the same byte into it, and stopping at the first pointer above.
        /// Pointers still in the list after all tags are appended at the end. Entries added by the
        /// walk and the final loop all have IsAHwObject set.
        /// </summary>
        private void FillMemoryStructure(IEnumerable referencedTags, SortedList<int, IQMStructure> pointer)
        {
            if (referencedTags != null)
            {
                foreach (Siemens.Welrator.Lang.Tags.DOLExternal.Tag.ITag item in referencedTags)
                {
                    var itemCoreObject = Siemens.Welrator.Lang.Tags.LegacySupport.CoreObjectResolver.ToCoreObject(item);
                    // Registration comes before the skip tests, so TRef tags and tags without an
                    // address are still registered for change notifications.
                    MemoryFactory.RegisterForTagChanges(itemCoreObject);

                    if (itemCoreObject.IsTRef)
                        continue;

                    // Tags without an address attribute set are skipped, as are tags whose area is
                    // not the marker area just below.
                    var addressAttributes = itemCoreObject.GetAttributeSet<ITagAddress>(true);                    

                    if (addressAttributes == null)
                        continue;

                    // Part7, Part8, Part4 and Part6 are used as byte number, bit number, area and
                    // operand width.
                    var byteNr = addressAttributes.Part7;
                    var bitNr = addressAttributes.Part8;
                    var range = addressAttributes.Part4;

                    if (range != (int)SimaticAddressRange.Marker)
                        continue;

                    
                    var operandWidth = (OperandWidth)addressAttributes.Part6;
                    // A Bit-width tag that XRefUtilities reports as an LWord type is handled as
                    // LWord, so it takes the LWord slot in the switch below and not a bit slot.
                    if (operandWidth == OperandWidth.Bit && XRefUtilities.IsLWordType(itemCoreObject))
                        operandWidth = OperandWidth.LWord;

                    // Width slot 0 records the tag's byte and width, the first entry the
                    // width-slot helpers later add to; IsAIecplObject marks this structure as
                    // coming from a tag.
                    var e = new IQMStructure
                    {
                        TargetWidthMask =
                        {
                            [0, 0] = byteNr,
                            [0, 1] = (int) operandWidth
                        },
                        TargetByteNr = byteNr,
                        TargetRange = range,
                        IsAIecplObject = true
                    };

                    // Stays -1 for a tag with a negative bit number, the key used by the bit-level
                    // pointer test below.
                    var key = -1;
                    if (bitNr >= 0)
                    {
                        // Byte shifted left three bits with the bit in the low bits: byte 10, bit
                        // 3 gives 80 | 3 = 83. Convert.ToInt32 throws OverflowException once the
                        // shifted value passes int.MaxValue, that is for byte numbers from
                        // 268435456 up.
                        var conversionValue = ((long)byteNr << 3) | (uint)bitNr;
                        key = Convert.ToInt32(conversionValue);
                    }

                    // Picks the CoreObjectRef cell for the tag: a bit at index bitNr, a byte at 8,
                    // a word at 9 plus byte mod 2, a double at 11 plus byte mod 4, an LWord at 15
                    // plus byte mod 8. A word at byte 7 lands in cell 10, a double at byte 6 in
                    // 13, an LWord at byte 13 in 20; other widths store no reference.
                    switch (operandWidth)
                    {
                        case OperandWidth.Bit:
                            // This branch uses bitNr as an array index, so it relies on Bit tags
                            // carrying a bit number in the arrays' range.
                            e.TargetBitMask[0, 0, bitNr] = bitNr;
                            e.CoreObjectRef[bitNr] = itemCoreObject;
                            // A pointer with the same byte and bit key marks the tag as a pointer
                            // too and sets the same bit in layer 1; the pointer stays in the list
                            // for the walk below.
                            if (pointer != null && pointer.ContainsKey(key))
                            {
                                e.IsAPointer = true;
                                e.TargetBitMask[1, 0, bitNr] = bitNr;
                            };
                            break;
                        case OperandWidth.Byte:
                            e.CoreObjectRef[8] = itemCoreObject;
                            // Non-bit widths are flagged as overlapping, which rules them out of
                            // the bit-level merge with pointers in the walk below.
                            e.IsOverLapping = true;
                            break;
                        case OperandWidth.Word:
                            e.IsOverLapping = true;
                            e.CoreObjectRef[9 + (byteNr % 2)] = itemCoreObject;
                            break;
                        case OperandWidth.Double:
                            e.IsOverLapping = true;
                            e.CoreObjectRef[11 + (byteNr % 4)] = itemCoreObject;
                            break;
                        case OperandWidth.LWord:
                            e.IsOverLapping = true;
                            int l = 15 + (byteNr % 8);
                            e.CoreObjectRef[l] = itemCoreObject;
                            break;
                    }

                    var clone = e;
                    // Every tag structure that reaches the walk below is flagged here, as are the
                    // pointer structures it passes.
                    clone.IsAHwObject = true;

                    if (pointer != null && pointer.Count > 0)
                    {
                        List<int> keysToClear = new List<int>();
                        var tagAdded = false;
                        // The walk starts at the lowest remaining key for each tag, since entries
                        // taken by earlier tags were removed from the front.
                        for (int i = 0; i < pointer.Count; i++)
                        {
                            var pcOp = pointer.Values[i];
                            pcOp.IsAHwObject = true;

                            // A pointer below the tag's byte goes into m_MTags ahead of the tag,
                            // so raw entries keep rising byte order; its tag flag is cleared and
                            // its index queued for removal.
                            if (pcOp.TargetByteNr < byteNr)
                            {
                                pcOp.IsAPointer = true;
                                pcOp.IsAIecplObject = false;
                                m_MTags.Add(pcOp);
                                keysToClear.Add(i);
                            }
                            else if (pcOp.TargetByteNr == byteNr)
                            {
                                // Only a bit tag not yet marked as a pointer merges bit by bit. It
                                // looks for a cell where the pointer's layer 1 value equals the
                                // tag's layer 0 value: tag bit 2 at byte 4 holds 2 at [0, 0, 2], a
                                // pointer to byte 4 bit 2 holds 2 at [1, 0, 2], so they match at
                                // cell 2.
                                if (!clone.IsOverLapping && !clone.IsAPointer)
                                {
                                    for (int l = 0; l < 8; l++)
                                    {
                                        if (pcOp.TargetBitMask[1, 0, l] != 0xFF &&
                                            pcOp.TargetBitMask[1, 0, l] == clone.TargetBitMask[0, 0, l])
                                        {
                                            clone.IsAPointer = true;
                                            clone.TargetBitMask[1, 0, pcOp.TargetBitMask[1, 0, l]] = pcOp.TargetBitMask[1, 0, l];
                                            // The tag's own reference in that cell wins; the
                                            // pointer's reference fills the cell only when it is
                                            // empty.
                                            if (clone.CoreObjectRef[l] == null)
                                            {
                                                clone.CoreObjectRef[l] = pcOp.CoreObjectRef[l];
                                            }
                                            // Only a pointer that matched a bit is queued for
                                            // removal; an unmatched pointer at the same byte stays
                                            // for a later tag or the final loop.
                                            keysToClear.Add(i);
                                            break;
                                        }
                                    }
                                }                                                                
                                // The tag is added here, and the add after the loop is skipped.
                                m_MTags.Add(clone);
                                tagAdded = true;
                                // The walk ends at the first pointer with the tag's byte, so a
                                // further pointer at that byte is not merged into this tag.
                                break;
                            }
                            else if (pcOp.TargetByteNr > byteNr)
                            {
                                // When the next pointer lies above the tag byte, the tag is
                                // emitted without pointer marking.
                                clone.IsAPointer = false;
                                m_MTags.Add(clone);
                                tagAdded = true;
                                break;
                            }
                        }
                        
                        if (pointer.Count > 0)
                        {
                            // delete keys
                            foreach (int key2 in keysToClear)
                            {
                                // Removes one entry from the front for each queued index. This
                                // drops the queued pointers when their indices run 0, 1, 2 and so
                                // on, as they do when keys rise with the byte number, since the
                                // walk queues entries from the front and stops early.
                                pointer.RemoveAt(0);
                            }
                        }
                        // Runs only when the loop did not add the tag already.
                        if (!tagAdded)
                        {
                            m_MTags.Add(clone);
                        }
                    }
                    else
                    {
                        // when there is no program pointer known then don't deal with it, but show all other addresses
                        e.IsAHwObject = true;
                        // With no pointers left, the tag goes in as built.
                        m_MTags.Add(e);
                    }

                }
            }

            // Pointers that were above the last tag or that matched no bit are appended in key
            // order, each flagged as a pointer.
            if (pointer != null && pointer.Count > 0)
            {
                foreach (var structure in pointer)
                {
                    var e = structure.Value;
                    e.IsAPointer = true;
                    e.IsAHwObject = true;
                    m_MTags.Add(e);
                }
            }
            
         }

         /// <summary>
         /// Folds raw entries into rows of one byte each. The first entry seeds rows by width: one
         /// for Bit or Byte, two for Word, four for Double, eight for Long and LWord. A later entry
         /// at the cursor row's byte updates rows through the Update helpers; one above it moves
         /// the cursor and goes through the Add helpers. An entry below the cursor row's byte
         /// matches neither branch and is dropped. Returns null only for a null input.
         /// </summary>
         private List<IQMStructure> MakeDomainGridObjects(List<IQMStructure> rawDataList)
         {
             if (rawDataList != null)
             {
                 var rawIdx = -1;
                 // The cursor is reset for each conversion; it is moved only by the increment
                 // further down and passed to the Update helpers as their start row.
                 m_ConditionedListIdx = 0;
                 var conditionedList = new List<IQMStructure>();

                 foreach (var rawdataInstance in rawDataList)
                 {
                     rawIdx++;
                     // Width slot 0 column 1 carries the operand width, set in FillMemoryStructure
                     // and AddToPointerStructureList.
                     var range = (OperandWidth)rawdataInstance.TargetWidthMask[0, 1];

                     IQMStructure currentConditionedListInstance;

                     // A Long entry without the hardware flag seeds nothing, leaving the list
                     // empty so the next entry seeds instead.
                     if (conditionedList.Count == 0)
                     {
                         switch (range)
                         {
                             case OperandWidth.Bit:
                                CreateNewEAMStructures(1, rawdataInstance, conditionedList, 0, rawDataList,
                                     rawIdx);
                                 break;
                             case OperandWidth.Byte:
                                 CreateNewEAMStructures(1, rawdataInstance, conditionedList, 0, rawDataList,
                                     rawIdx);
                                 break;
                             case OperandWidth.Word:
                                 CreateNewEAMStructures(2, rawdataInstance, conditionedList, 0, rawDataList,
                                     rawIdx);
                                 break;
                             case OperandWidth.Double:
                                 CreateNewEAMStructures(4, rawdataInstance, conditionedList, 0, rawDataList,
                                     rawIdx);
                                 break;
                             case OperandWidth.Long:
                                 if (!rawdataInstance.IsAHwObject)
                                     continue;

                                 CreateNewEAMStructures(8, rawdataInstance, conditionedList, 0, rawDataList,
                                     rawIdx);
                                 break;
                             case OperandWidth.LWord:
                                 CreateNewEAMStructures(8, rawdataInstance, conditionedList, 0, rawDataList,
                                     rawIdx);
                                 break;
                         }
                         // The seeding entry is already in the rows, so the merge steps below are
                         // skipped for it.
                         continue;
                     }


                     // The cursor moves once per entry above the current row, while the Add
                     // helpers can append several rows or none, so it may pass the end; the last
                     // row is then used.
                     if ((conditionedList.Count - 1) >= m_ConditionedListIdx)
                     {
                         currentConditionedListInstance = conditionedList[m_ConditionedListIdx];
                     }
                     else
                     {
                         currentConditionedListInstance = conditionedList[conditionedList.Count - 1];
                     }

                     // Same byte, so the entry is merged into existing rows and no cursor move is
                     // needed.
                     if (currentConditionedListInstance.TargetByteNr == rawdataInstance.TargetByteNr)
                     {
                         switch (range)
                         {
                             case OperandWidth.Bit:
                                 UpdateBitAccess(rawdataInstance, currentConditionedListInstance, rawIdx, rawDataList);
                                 break;
                             case OperandWidth.Byte:
                                 UpdateByteAccess(rawdataInstance, currentConditionedListInstance, rawIdx, rawDataList);
                                 break;
                             case OperandWidth.Word:
                                 UpdateWordAccess(rawdataInstance, currentConditionedListInstance, conditionedList,
                                     m_ConditionedListIdx, rawDataList, rawIdx);
                                 break;
                             case OperandWidth.Double:
                                 UpdateDoubleAccess(rawdataInstance, currentConditionedListInstance, conditionedList,
                                     m_ConditionedListIdx, rawDataList, rawIdx);
                                 break;
                             case OperandWidth.LWord:
                                 UpdateLWordAccess(rawdataInstance, currentConditionedListInstance, conditionedList,
                                     m_ConditionedListIdx);
                                 break;
                         }
                     }
                     else
                     {


                         // Only an entry above the cursor row advances the cursor; for example,
                         // with rows 0 to 3 from a double and the cursor at 0, a bit at byte 2
                         // moves the cursor to 1, and AddBitAccess then finds the row for byte 2
                         // by scanning back from the last row.
                         if (currentConditionedListInstance.TargetByteNr < rawdataInstance.TargetByteNr)
                         {
                             m_ConditionedListIdx++;

                             switch (range)
                             {
                                 case OperandWidth.Bit:
                                     AddBitAccess(rawdataInstance, currentConditionedListInstance, conditionedList,
                                         rawDataList, rawIdx);
                                     break;
                                 case OperandWidth.Byte:
                                     AddByteAccess(rawdataInstance, currentConditionedListInstance, conditionedList,
                                         rawDataList, rawIdx);
                                     break;
                                 case OperandWidth.Word:
                                     AddWordAccess(rawdataInstance, currentConditionedListInstance, conditionedList,
                                         rawDataList, rawIdx);
                                     break;
                                 case OperandWidth.Double:
                                     AddDoubleAccess(rawdataInstance, currentConditionedListInstance, conditionedList,
                                         rawDataList, rawIdx);
                                     break;
                                 case OperandWidth.Long:
                                     if (!rawdataInstance.IsAHwObject)
                                         continue;

                                     AddLongAccess(rawdataInstance, currentConditionedListInstance, conditionedList,
                                         rawDataList, rawIdx);
                                     break;
                                 case OperandWidth.LWord:
                                     AddLWordAccess(rawdataInstance, currentConditionedListInstance, conditionedList,
                                         rawDataList, rawIdx);
                                     break;
                             }
                         }
                     }
                 }
                 return conditionedList;
             }
             return null;
         }

         /// <summary>
         /// Wraps each folded structure as an IQMObject in m_ObjectList. ExecuteQuery calls this
         /// only with UsedAddresses set, so each structure there takes the first branch and becomes
         /// a row.
         /// </summary>
         private void SetGridAttributes(ICollection<IQMStructure> al)
         {
             if (al != null)
             {
                 if (al.Count > 0)
                 {
                     foreach (IQMStructure myQmStructure in al)
                     {
                         if (FilterLogic.ViewFilterOptions.FreeHardwareAddresses ||                             
                             FilterLogic.ViewFilterOptions.UsedAddresses)
                         {
                             // Each row gets the structure, the current mnemonic and the factory,
                             // and shows with this collection's policy.
                             var qmObject = new IQMObject(myQmStructure, m_Mnemonic, MemoryFactory) { ViewPolicy = Policy };
                             m_ObjectList.Add(qmObject);
                         }
                         else if (FilterLogic.ViewFilterOptions.FreeHardwareAddresses && 
                             !FilterLogic.ViewFilterOptions.UsedAddresses)
                         {
                             if (myQmStructure.IsAHwObject)
                             {
                                 bool b = false;

                                 if (!myQmStructure.IsOverLapping)
                                 {
                                     for (int i = 0; i < 8; i++)
                                     {
                                         if (myQmStructure.TargetBitMask[0, 0, i] == 0xFF &&
                                             myQmStructure.TargetBitMask[1, 0, i] == 0xFF)
                                         {
                                             b = true;
                                             break;
                                         }
                                     }
                                 }
                                 
                                 if (b)
                                 {
                                     var qmObject = new IQMObject(myQmStructure, m_Mnemonic, MemoryFactory)
                                     { ViewPolicy = Policy };
                                     m_ObjectList.Add(qmObject);
                                 }
                             }
                         }
                         else if (FilterLogic.ViewFilterOptions.UsedAddresses && 
                             !FilterLogic.ViewFilterOptions.FreeHardwareAddresses)
                         {
                             if (myQmStructure.IsAHwObject)
                             {
                                 if(myQmStructure.IsAIecplObject || myQmStructure.IsAPointer)
                                 {
                                     var qmObject = new IQMObject(myQmStructure, m_Mnemonic, MemoryFactory) { ViewPolicy = Policy };
                                     m_ObjectList.Add(qmObject);
                                 }
                             } 
                         }
                     }
                 }
             }
         }

         #region BitAccess

         /// <summary>
         /// Merges a bit entry above the cursor row. If the last row lies below the entry's byte,
         /// one new row is appended. Otherwise it scans back from the last row: rows at most one
         /// byte above the entry take its hardware flag when unset, and the row at the entry's byte
         /// gets the bit through SetBitMask. With a single row at or above the entry, nothing
         /// changes.
         /// </summary>
         private void AddBitAccess(IQMStructure rawDataItem, IQMStructure currentFinishedListItem, List<IQMStructure> finishedList, 
             List<IQMStructure> rawDataList, int rawIdx)
         {
             if (currentFinishedListItem != null)
             {
                 var finishedListIdx = finishedList.Count - 1;
                 var finishedListinstance = finishedList[finishedListIdx];

                 if (finishedListinstance.TargetByteNr < rawDataItem.TargetByteNr)
                 {
                     CreateNewEAMStructures(1, rawDataItem, finishedList, 0, rawDataList, rawIdx);
                 }
                 else if (finishedListinstance.TargetByteNr - rawDataItem.TargetByteNr >= 0)
                 {
                     var gap = finishedListinstance.TargetByteNr - rawDataItem.TargetByteNr;
                     // The scan runs from the last row back by the byte gap, clamped at 0: last
                     // row byte 7 at index 3 and a bit at byte 5 give gap 2 and start 1; a gap of
                     // 5 at index 3 gives start 0.
                     var start = gap > finishedListIdx ? 0 : finishedListIdx - gap;

                     if (finishedListIdx > 0)
                     {
                         for (var i = finishedListIdx; i >= start; i--)
                         {
                             currentFinishedListItem = finishedList[i];

                         // Rows more than one byte above the entry are passed over, including all
                         // rows below it, which give a negative difference and so also pass the
                         // test.
                         if (currentFinishedListItem.TargetByteNr - rawDataItem.TargetByteNr <= 1)
                         {

                             if (!currentFinishedListItem.IsAHwObject)
                             {
                                 currentFinishedListItem.IsAHwObject = rawDataItem.IsAHwObject;
                             }
                             if (currentFinishedListItem.TargetByteNr == rawDataItem.TargetByteNr)
                             {
                                 SetBitMask(rawDataItem, currentFinishedListItem);
                             }
                         }
                     }
                 }
             }
                 }
                     }


         /// <summary>
         /// Copies one bit from a raw entry into a row. It finds the first cell not equal to 0xFF,
         /// scanning layers, then rows, then bits, and uses its value as the bit number. A tag
         /// entry writes layer 0 and a pointer entry layer 1, each through the entry's own cell at
         /// that bit; then the bit's CoreObjectRef cell is copied and the method returns.
         /// </summary>
         private static void SetBitMask(IQMStructure rawDataItem, IQMStructure currentFinishedListItem)
         {
             var maskArray = rawDataItem.TargetBitMask;
             var iU = maskArray.GetUpperBound(0);
             var jU = maskArray.GetUpperBound(1);
             var kU = maskArray.GetUpperBound(2);

             for (int i = maskArray.GetLowerBound(0); i <= iU; i++)
             {
                 for (int j = maskArray.GetLowerBound(1); j <= jU; j++)
                 {
                     for (int k = maskArray.GetLowerBound(2); k <= kU; k++)
                     {
                         var val = maskArray[i, j, k];
                         if (val != 0xFF)
                         {
                             if (rawDataItem.IsAIecplObject)
                             {
                                 // The value at [0, 0, val] picks the row cell: a raw bit-3 tag
                                 // holds 3 there, so the row gets 3 at [0, 0, 3].
                                 var temp = rawDataItem.TargetBitMask[0, 0, val];
                                 currentFinishedListItem.TargetBitMask[0, 0, temp] = val;
                             }
                             if (rawDataItem.IsAPointer)
                             {
                                 var temp = rawDataItem.TargetBitMask[1, 0, val];
                                 currentFinishedListItem.TargetBitMask[1, 0, temp] = val;
                             }
                             if (rawDataItem.IsAIecplObject || rawDataItem.IsAPointer)
                             {
                                 currentFinishedListItem.CoreObjectRef[val] = rawDataItem.CoreObjectRef[val];
                                 // Returning after the first used cell means one bit per raw entry
                                 // is copied, which matches the one-bit entries
                                 // FillMemoryStructure builds.
                                 return;
                             }
                         }
                     }
                 }
             }
         }

         /// <summary>
         /// Merges a bit entry into the row at its byte: the first cell not equal to 0xFF gives the
         /// bit, which is set in layer 0 for tags and layer 1 for pointers. The bit's CoreObjectRef
         /// cell is copied only when the row's cell is empty, so a reference already in the row is
         /// kept.
         /// </summary>
         private void UpdateBitAccess(IQMStructure rawDataItem, IQMStructure currentFinishedListItem, int rawIdx,
             List<IQMStructure> rawDataList)
         {
             var maskArray = rawDataItem.TargetBitMask;
             var iU = maskArray.GetUpperBound(0);
             var jU = maskArray.GetUpperBound(1);
             var kU = maskArray.GetUpperBound(2);

             for (int i = maskArray.GetLowerBound(0); i <= iU; i++)
             {
                 for (int j = maskArray.GetLowerBound(1); j <= jU; j++)
                 {
                     for (int k = maskArray.GetLowerBound(2); k <= kU; k++)
                     {
                         var val = maskArray[i, j, k];

                         if (val != 0xFF)
                         {
                             if (rawDataItem.IsAIecplObject)
                             {
                                 currentFinishedListItem.TargetBitMask[0, 0, val] = val;
                             }
                             if (rawDataItem.IsAPointer)
                             {
                                currentFinishedListItem.TargetBitMask[1, 0, val] = val;
                             }
                             if (currentFinishedListItem.CoreObjectRef[val] == null)
                             {
                                 currentFinishedListItem.CoreObjectRef[val] = rawDataItem.CoreObjectRef[val];
                             }
                             // Setting all three counters to their bounds ends every loop after
                             // this cell, so only the first used cell counts.
                             i = iU;
                             j = jU;
                             k = kU;
                         }
                     }
                 }
             }
             // With a memory filter set, the filter logic gets the raw entry and its index, the
             // same hook the other Update helpers use after merging.
             if (FilterLogic.IsMemoryFilterSet)
             {
                 FilterLogic.RemoveFilterValue(rawDataItem, rawDataList, rawIdx);
             }
         }
         #endregion

         #region ByteAccess
         /// <summary>
         /// Records a byte access on its own row: the first width slot whose width column is 0
         /// takes the entry's byte and width, and cell 8 takes the byte tag's reference. With all
         /// slots used, nothing is recorded, not even the reference.
         /// </summary>
         private void UpdateByteAccess(IQMStructure rawDataItem, IQMStructure currentFinishedListItem, int rawIdx,
             List<IQMStructure> rawDataList)
         {
             // All eight width slots are scanned, the same as elsewhere.
             for (int i = 0; i < 8; i++)
             {
                 if (currentFinishedListItem.TargetWidthMask[i, 1] == 0)
                 {
                     currentFinishedListItem.TargetWidthMask[i, 0] = rawDataItem.TargetByteNr;
                     currentFinishedListItem.TargetWidthMask[i, 1] = rawDataItem.TargetWidthMask[0, 1];
                     currentFinishedListItem.CoreObjectRef[8] = rawDataItem.CoreObjectRef[8];
                     break;
                 }
             }             

             if (FilterLogic.IsMemoryFilterSet)
             {
                 FilterLogic.RemoveFilterValue(rawDataItem, rawDataList, rawIdx);
             }                                  
         }

         /// <summary>
         /// Merges a byte entry above the cursor row. When the last row is below the entry's byte,
         /// one row is appended. When it is above and there are more than two rows, the method
         /// scans back gap plus one rows and updates those at or below the entry's byte. When it is
         /// at the same byte, only a width slot is added.
         /// </summary>
         private void AddByteAccess(IQMStructure rawDataItem, IQMStructure currentFinishedListItem, List<IQMStructure> finishedList,
             List<IQMStructure> rawDataList, int rawIdx)
         {
             if (currentFinishedListItem != null)
             {
                 var finishedListIdx = finishedList.Count - 1;
                 var finishedListinstance = finishedList[finishedListIdx];

                 if (finishedListinstance.TargetByteNr < rawDataItem.TargetByteNr)
                 {
                     CreateNewEAMStructures(1, rawDataItem, finishedList, 0, rawDataList, rawIdx);
                 }
                 else if (finishedListinstance.TargetByteNr >= rawDataItem.TargetByteNr)
                 {
                     if (finishedListinstance.TargetByteNr - rawDataItem.TargetByteNr >= 1)
                     {
                         var gap = finishedListinstance.TargetByteNr - rawDataItem.TargetByteNr;

                         // With rows 4, 5, 6 and 7 at indexes 0 to 3 and a byte at 5, the gap is
                         // 2, indexes 3, 2 and 1 are checked, and only index 1, byte 5, is
                         // updated.
                         if (finishedListIdx > 1)
                         {
                             for (int i = 0; i <= gap; i++)
                             {
                                 if (finishedListIdx - i > -1)
                                 {
                                     currentFinishedListItem = finishedList[finishedListIdx - i];

                                     // The test passes for rows at or below the entry's byte, so
                                     // in the scan it picks the row at the entry's byte when rows
                                     // run in consecutive bytes.
                                     if (currentFinishedListItem.TargetByteNr - rawDataItem.TargetByteNr < 1)
                                     {
                                         if (!currentFinishedListItem.IsAHwObject)
                                         {
                                             currentFinishedListItem.IsAHwObject = rawDataItem.IsAHwObject;
                                         }
                                         SetByteNrInWithMask(rawDataItem, currentFinishedListItem);
                                         currentFinishedListItem.CoreObjectRef[8] = rawDataItem.CoreObjectRef[8];
                                     }
                                 }
                             }
                         }
                     }
                     else if (finishedListinstance.TargetByteNr - rawDataItem.TargetByteNr == 0)
                     {
                         // A byte at the last row's own byte adds a width slot there; cell 8 only
                         // changes through SetByteNrInWithMask.
                         SetByteNrInWithMask(rawDataItem, finishedListinstance);
                     }
                 }
             }
         }

         #endregion

         #region WordAccess
         /// <summary>
         /// Merges a word entry above the cursor row; each touched row gets a width slot and cell 9
         /// plus byte mod 2. When the last row is below the entry, two rows are appended. Otherwise
         /// the distance d from the last row's byte to the entry's byte picks the rows, assuming
         /// rows run in consecutive bytes: for d above 3 a backward scan, for 3 or 2 the two rows
         /// at the entry's byte, for 1 the last two rows, for 0 the last row plus one new row.
         /// </summary>
         private void AddWordAccess(IQMStructure rawDataItem, IQMStructure currentFinishedListItem, List<IQMStructure> finishedList,
             List<IQMStructure> rawDataList, int rawIdx)
         {
             if (currentFinishedListItem == null)
             {
                 throw new ArgumentNullException("currentFinishedListItem");
             }
             if (finishedList != null)
             {
                 var finishedListIdx = finishedList.Count - 1;
                 var finishedListinstance = finishedList[finishedListIdx];

                 if (finishedListinstance.TargetByteNr >= rawDataItem.TargetByteNr)
                 {
                     if (finishedListinstance.TargetByteNr - rawDataItem.TargetByteNr > 3)
                     {
                         var gap = finishedListinstance.TargetByteNr - rawDataItem.TargetByteNr;

                         if (finishedListIdx > 1)
                         {
                             for (int i = 0; i <= gap; i++)
                             {
                                 if (finishedListIdx - i > -1)
                                 {
                                     currentFinishedListItem = finishedList[finishedListIdx - i];

                                     // In this scan rows less than two bytes above the entry are
                                     // updated, which covers the word's two bytes and rows below
                                     // it.
                                     if (currentFinishedListItem.TargetByteNr - rawDataItem.TargetByteNr < 2)
                                     {
                                         SetByteNrInWithMask(rawDataItem, currentFinishedListItem);
                                         currentFinishedListItem.CoreObjectRef[9 + (rawDataItem.TargetByteNr % 2)] = rawDataItem.CoreObjectRef[9 + (rawDataItem.TargetByteNr % 2)];
                                     }
                                 }
                             }
                         }
                     }

                     // Last row byte 9 and a word at byte 6 give d 3, so the rows three and two
                     // back, bytes 6 and 7 when rows are consecutive, take the word.
                     if (finishedListinstance.TargetByteNr - rawDataItem.TargetByteNr == 3 && finishedListIdx > 1)
                     {
                         currentFinishedListItem = finishedList[finishedListIdx - 3];
                         SetByteNrInWithMask(rawDataItem, currentFinishedListItem);
                         currentFinishedListItem.CoreObjectRef[9 + (rawDataItem.TargetByteNr % 2)] = rawDataItem.CoreObjectRef[9 + (rawDataItem.TargetByteNr % 2)];

                         currentFinishedListItem = finishedList[finishedListIdx - 2];
                         SetByteNrInWithMask(rawDataItem, currentFinishedListItem);
                         currentFinishedListItem.CoreObjectRef[9 + (rawDataItem.TargetByteNr % 2)] = rawDataItem.CoreObjectRef[9 + (rawDataItem.TargetByteNr % 2)];
                     }

                     // For d 2 the word's bytes are the rows two back and one back; the last row,
                     // two bytes above, is left alone.
                     if (finishedListinstance.TargetByteNr - rawDataItem.TargetByteNr == 2 && finishedListIdx > 1)
                     {
                         currentFinishedListItem = finishedList[finishedListIdx - 2];
                         SetByteNrInWithMask(rawDataItem, currentFinishedListItem);
                         currentFinishedListItem.CoreObjectRef[9 + (rawDataItem.TargetByteNr % 2)] = rawDataItem.CoreObjectRef[9 + (rawDataItem.TargetByteNr % 2)];

                         currentFinishedListItem = finishedList[finishedListIdx - 1];
                         SetByteNrInWithMask(rawDataItem, currentFinishedListItem);
                         currentFinishedListItem.CoreObjectRef[9 + (rawDataItem.TargetByteNr % 2)] = rawDataItem.CoreObjectRef[9 + (rawDataItem.TargetByteNr % 2)];
                     }

                     // For d 1 the word covers the last two rows; this case needs only one earlier
                     // row, so its guard is idx above 0.
                     if (finishedListinstance.TargetByteNr - rawDataItem.TargetByteNr == 1 && finishedListIdx > 0)
                     {
                         currentFinishedListItem = finishedList[finishedListIdx - 1];
                         SetByteNrInWithMask(rawDataItem, currentFinishedListItem);
                         currentFinishedListItem.CoreObjectRef[9 + (rawDataItem.TargetByteNr % 2)] = rawDataItem.CoreObjectRef[9 + (rawDataItem.TargetByteNr % 2)];

                         currentFinishedListItem = finishedList[finishedListIdx];
                         SetByteNrInWithMask(rawDataItem, currentFinishedListItem);
                         currentFinishedListItem.CoreObjectRef[9 + (rawDataItem.TargetByteNr % 2)] = rawDataItem.CoreObjectRef[9 + (rawDataItem.TargetByteNr % 2)];
                     }

                     // A word at the last row's byte fills that row and appends one row at byte
                     // plus 1: a word at byte 6 adds a row for byte 7.
                     if (finishedListinstance.TargetByteNr - rawDataItem.TargetByteNr == 0)
                     {
                         currentFinishedListItem = finishedList[finishedListIdx];
                         SetByteNrInWithMask(rawDataItem, currentFinishedListItem);
                         currentFinishedListItem.CoreObjectRef[9 + (rawDataItem.TargetByteNr % 2)] = rawDataItem.CoreObjectRef[9 + (rawDataItem.TargetByteNr % 2)];
                         CreateNewEAMStructures(1, rawDataItem, finishedList, 1, rawDataList, rawIdx);
                     }
                 }
                 else
                 {
                     // A word above every row appends two rows, for its first and second byte.
                     CreateNewEAMStructures(2, rawDataItem, finishedList, 0, rawDataList, rawIdx);
                 }
             }
         }

         /// <summary>
         /// Merges a word into the cursor row, which has the same byte, and into the next row when
         /// there is one, assumed to be byte plus one. Without a next row it appends one row at
         /// byte plus 1, so the word always covers two rows.
         /// </summary>
         private void UpdateWordAccess(IQMStructure rawDataItem, IQMStructure currentFinishedListItem, List<IQMStructure> finishedList, int finishedListIdx,
             List<IQMStructure> rawDataList, int rawIdx)
         {
             SetByteNrInWithMask(rawDataItem, currentFinishedListItem);
             currentFinishedListItem.CoreObjectRef[9 + (rawDataItem.TargetByteNr % 2)] = rawDataItem.CoreObjectRef[9 + (rawDataItem.TargetByteNr % 2)];

             if (finishedList.Count > (finishedListIdx + 1))
             {
                 var item3 = finishedList[finishedListIdx + 1];
                 SetByteNrInWithMask(rawDataItem, item3);
                 item3.CoreObjectRef[9 + (rawDataItem.TargetByteNr % 2)] = rawDataItem.CoreObjectRef[9 + (rawDataItem.TargetByteNr % 2)];
             }
             else
             {                
                 CreateNewEAMStructures(1, rawDataItem, finishedList, 1, rawDataList, rawIdx);
             }
         }
         #endregion

         #region DoubleAccess
         /// <summary>
         /// Merges a double entry above the cursor row; touched rows get a width slot and cell 11
         /// plus byte mod 4. When the last row is below the entry, four rows are appended.
         /// Otherwise, with rows in consecutive bytes, distance 3 covers the last four rows, 2
         /// covers three rows plus one new row, 1 covers two plus two new, 0 covers one plus three
         /// new. A double at byte 8 with the last row at byte 9 updates rows 8 and 9 and appends
         /// rows 10 and 11.
         /// </summary>
         private void AddDoubleAccess(IQMStructure rawDataListInstance, IQMStructure currentFinishedListInstance, List<IQMStructure> finishedList,
             List<IQMStructure> rawDataList, int rawIdx)
         {
             if (currentFinishedListInstance == null) throw new ArgumentNullException("currentFinishedListInstance");
                    

             if (finishedList != null)
             {
                 var finishedListInstIdx = finishedList.Count - 1;
                 var finishedListinstance = finishedList[finishedListInstIdx];

                 if (finishedListinstance.TargetByteNr >= rawDataListInstance.TargetByteNr)
                 {
                     if (finishedListinstance.TargetByteNr - rawDataListInstance.TargetByteNr > 3)
                     {
                         var gap = finishedListinstance.TargetByteNr - rawDataListInstance.TargetByteNr;

                         if (finishedListInstIdx > 1)
                         {
                             for (int i = 0; i <= gap; i++)
                             {
                                 if (finishedListInstIdx - i > -1)
                                 {

                                     currentFinishedListInstance = finishedList[finishedListInstIdx - i];

                                     // Rows less than four bytes above the entry are in the
                                     // double's reach; a hardware entry only passes its flag to
                                     // them, without a width slot or reference.
                                     if (currentFinishedListInstance.TargetByteNr - rawDataListInstance.TargetByteNr < 4)
                                     {
                                         if (!rawDataListInstance.IsAHwObject)
                                         {
                                             SetByteNrInWithMask(rawDataListInstance, currentFinishedListInstance);                                                    
                                             currentFinishedListInstance.CoreObjectRef[11 + (rawDataListInstance.TargetByteNr % 4)] = rawDataListInstance.CoreObjectRef[11 + (rawDataListInstance.TargetByteNr % 4)];
                                         }
                                         else
                                         {
                                             currentFinishedListInstance.IsAHwObject = rawDataListInstance.IsAHwObject;
                                         }
                                     }
                                 }
                             }
                         }
                     }

                     // Distance 3 means the double ends at the last row, so all four rows are
                     // updated and none appended.
                     if (finishedListinstance.TargetByteNr - rawDataListInstance.TargetByteNr == 3)
                     {
                         if (finishedListInstIdx - 3 > -1)
                         {
                             currentFinishedListInstance = finishedList[finishedListInstIdx - 3];
                             if (!rawDataListInstance.IsAHwObject)
                             {
                                 SetByteNrInWithMask(rawDataListInstance, currentFinishedListInstance);
                                 currentFinishedListInstance.CoreObjectRef[11 + (rawDataListInstance.TargetByteNr % 4)] = rawDataListInstance.CoreObjectRef[11 + (rawDataListInstance.TargetByteNr % 4)];
                             }
                             else
                             {
                                 currentFinishedListInstance.IsAHwObject = rawDataListInstance.IsAHwObject;
                             }
                         }

                         if (finishedListInstIdx - 2 > -1)
                         {
                             currentFinishedListInstance = finishedList[finishedListInstIdx - 2];
                             if (!rawDataListInstance.IsAHwObject)
                             {

                                 SetByteNrInWithMask(rawDataListInstance, currentFinishedListInstance);
                                 currentFinishedListInstance.CoreObjectRef[11 + (rawDataListInstance.TargetByteNr % 4)] = rawDataListInstance.CoreObjectRef[11 + (rawDataListInstance.TargetByteNr % 4)];
                             }
                             else
                             {
                                 currentFinishedListInstance.IsAHwObject = rawDataListInstance.IsAHwObject;
                             }
                         }

                         if (finishedListInstIdx - 1 > -1)
                         {
                             currentFinishedListInstance = finishedList[finishedListInstIdx - 1];
                             if (!rawDataListInstance.IsAHwObject)
                             {
                                 SetByteNrInWithMask(rawDataListInstance, currentFinishedListInstance);
                                 currentFinishedListInstance.CoreObjectRef[11 + (rawDataListInstance.TargetByteNr % 4)] = rawDataListInstance.CoreObjectRef[11 + (rawDataListInstance.TargetByteNr % 4)];
                             }
                             else
                             {
                                 currentFinishedListInstance.IsAHwObject = rawDataListInstance.IsAHwObject;
                             }
                         }

                         if (finishedListInstIdx > -1)
                         {
                             currentFinishedListInstance = finishedList[finishedListInstIdx];
                             if (!rawDataListInstance.IsAHwObject)
                             {
                                 SetByteNrInWithMask(rawDataListInstance, currentFinishedListInstance);
                                 currentFinishedListInstance.CoreObjectRef[11 + (rawDataListInstance.TargetByteNr % 4)] = rawDataListInstance.CoreObjectRef[11 + (rawDataListInstance.TargetByteNr % 4)];
                             }
                             else
                             {
                                 currentFinishedListInstance.IsAHwObject = rawDataListInstance.IsAHwObject;
                             }
                     }
                     }

                     if (finishedListinstance.TargetByteNr - rawDataListInstance.TargetByteNr == 2)
                     {
                         if (finishedListInstIdx - 2 > -1)
                         {
                             currentFinishedListInstance = finishedList[finishedListInstIdx - 2];
                             SetByteNrInWithMask(rawDataListInstance, currentFinishedListInstance);
                             currentFinishedListInstance.CoreObjectRef[11 + (rawDataListInstance.TargetByteNr % 4)] = rawDataListInstance.CoreObjectRef[11 + (rawDataListInstance.TargetByteNr % 4)];
                         }

                         if (finishedListInstIdx - 1 > -1)
                         {
                             currentFinishedListInstance = finishedList[finishedListInstIdx - 1];
                             SetByteNrInWithMask(rawDataListInstance, currentFinishedListInstance);
                             currentFinishedListInstance.CoreObjectRef[11 + (rawDataListInstance.TargetByteNr % 4)] = rawDataListInstance.CoreObjectRef[11 + (rawDataListInstance.TargetByteNr % 4)];
                         }



                         if (finishedListInstIdx > -1)
                         {
                             currentFinishedListInstance = finishedList[finishedListInstIdx];
                             SetByteNrInWithMask(rawDataListInstance, currentFinishedListInstance);
                             currentFinishedListInstance.CoreObjectRef[11 + (rawDataListInstance.TargetByteNr % 4)] = rawDataListInstance.CoreObjectRef[11 + (rawDataListInstance.TargetByteNr % 4)];
                             // Offset 3 places the single new row at the entry's byte plus 3, the
                             // double's last byte.
                             CreateNewEAMStructures(1, rawDataListInstance, finishedList, 3, rawDataList, rawIdx);
                         }
                     }

                     if (finishedListinstance.TargetByteNr - rawDataListInstance.TargetByteNr == 1)
                     {
                         if (finishedListInstIdx - 1 > -1)
                         {
                             currentFinishedListInstance = finishedList[finishedListInstIdx - 1];
                             SetByteNrInWithMask(rawDataListInstance, currentFinishedListInstance);
                             currentFinishedListInstance.CoreObjectRef[11 + (rawDataListInstance.TargetByteNr % 4)] = rawDataListInstance.CoreObjectRef[11 + (rawDataListInstance.TargetByteNr % 4)];
                         }

                         if (finishedListInstIdx > -1)
                         {
                             currentFinishedListInstance = finishedList[finishedListInstIdx];
                             SetByteNrInWithMask(rawDataListInstance, currentFinishedListInstance);
                             currentFinishedListInstance.CoreObjectRef[11 + (rawDataListInstance.TargetByteNr % 4)] = rawDataListInstance.CoreObjectRef[11 + (rawDataListInstance.TargetByteNr % 4)];
                             // Two new rows at offsets 2 and 3 complete the double after the two
                             // updated rows.
                             CreateNewEAMStructures(2, rawDataListInstance, finishedList, 2, rawDataList, rawIdx);
                         }
                     }

                     if (finishedListinstance.TargetByteNr - rawDataListInstance.TargetByteNr == 0)
                     {
                         if (finishedListInstIdx > -1)
                         {
                             currentFinishedListInstance = finishedList[finishedListInstIdx];
                             SetByteNrInWithMask(rawDataListInstance, currentFinishedListInstance);
                             currentFinishedListInstance.CoreObjectRef[11 + (rawDataListInstance.TargetByteNr % 4)] = rawDataListInstance.CoreObjectRef[11 + (rawDataListInstance.TargetByteNr % 4)];
                             // Three new rows at bytes plus 1 to 3 complete the double after the
                             // one updated row.
                             CreateNewEAMStructures(3, rawDataListInstance, finishedList, 1, rawDataList, rawIdx);
                         }
                     }
                 }
                 else
                 {
                     // A double above every row appends four rows, from its own byte up.
                     CreateNewEAMStructures(4, rawDataListInstance, finishedList, 0, rawDataList, rawIdx);
                 }
             }
         }


         /// <summary>
         /// Merges an LWord entry above the cursor row through CopyCellValue. The gap is the last
         /// row's byte minus the entry's byte. A negative gap appends rows for the whole width; a
         /// gap above 7 scans back for rows in reach; 7 covers the last eight rows; a gap from 0 to
         /// 6 covers the last gap plus one rows and appends 7 minus gap rows. An LWord at byte 10
         /// with the last row at 12 updates bytes 10 to 12 and appends bytes 13 to 17.
         /// </summary>
         private void AddLWordAccess(IQMStructure rawDataItem, IQMStructure domainGridRowStructure, List<IQMStructure> domainGridStructureList,
             List<IQMStructure> rawDataStructureList, int rawIndex)
         {

             if (domainGridRowStructure == null)
             {
                 throw new ArgumentNullException("domainGridRowStructure");
             }
             if (domainGridStructureList == null)
             {
                 return;
             }

             int maxDomainGridStructure = domainGridStructureList.Count - 1;
             var currentDomainGridStructure = domainGridStructureList[maxDomainGridStructure];

             int gap = currentDomainGridStructure.TargetByteNr - rawDataItem.TargetByteNr;

             if (gap < 0)
             {                
                 // The width's byte size from GetByteSize is the row count, so the LWord gets one
                 // new row for each of its bytes.
                 CreateNewEAMStructures(((int)OperandWidth.LWord.GetByteSize()), rawDataItem, domainGridStructureList, 0, rawDataStructureList, rawIndex);
                 return;
             }


             if (gap > 7)
             {
                 if (maxDomainGridStructure > 1)
                 {
                     for (int i = 0; i <= gap; i++)
                     {
                         var gridStructureIdx = maxDomainGridStructure - i;
                         if (gridStructureIdx > -1)
                         {
                             domainGridRowStructure = domainGridStructureList[gridStructureIdx];
                             var byteValue = domainGridRowStructure.TargetByteNr - rawDataItem.TargetByteNr;

                             // Rows whose distance above the entry is under the LWord byte size
                             // are in reach; a hardware entry only passes its flag to them.
                             if (byteValue < OperandWidth.LWord.GetByteSize())
                             {
                                 if (!rawDataItem.IsAHwObject)
                                 {
                                     CopyCellValue(rawDataItem, domainGridRowStructure, OperandWidth.LWord);
                                 }
                                 else
                                 {
                                     domainGridRowStructure.IsAHwObject = rawDataItem.IsAHwObject;
                                 }
                             }
                         }
                     }
                 }
             }
             else
             {
                 if (gap == 7)
                 {
                     // Gap 7 reaches back exactly the rows up to the entry's byte, so no new rows
                     // are needed; rows from index 0 up are used when the list is short.
                     for (var i = gap; i >= 0; i--)
                     {
                         var gridStructureIdx = maxDomainGridStructure - i;

                         if (gridStructureIdx > -1)
                         {
                             domainGridRowStructure = domainGridStructureList[gridStructureIdx];
                             if (!rawDataItem.IsAHwObject)
                             {
                                 CopyCellValue(rawDataItem, domainGridRowStructure, OperandWidth.LWord);
                             }
                             else
                             {
                                 domainGridRowStructure.IsAHwObject = rawDataItem.IsAHwObject;
                             }
                         }
                     }
                 }
                 else
                 {
                     for (int i = gap; i >= 0; i--)
                     {
                         var gridStructureIdx = maxDomainGridStructure - i;

                         if (gridStructureIdx > -1)
                         {
                             domainGridRowStructure = domainGridStructureList[gridStructureIdx];
                             CopyCellValue(rawDataItem, domainGridRowStructure, OperandWidth.LWord);
                         }
                     }

                     // Rows are appended after the gap plus one updated rows: gap 2 gives 5 new
                     // rows from offset 3.
                     CreateNewEAMStructures(7 - gap, rawDataItem, domainGridStructureList, 1 + gap, rawDataStructureList, rawIndex);
                 }
             }
         }


         /// <summary>
         /// Copies one wide access into a row: the hardware flag when the row lacks it, a width
         /// slot, then the reference cell found as a base plus the entry's byte mod the width's
         /// byte size. The base is 11 for Double, 9 for Word and 15 for LWord; other widths return
         /// after the width slot, with no reference copied. With an LWord byte size of 8, byte 21
         /// gives cell 15 + 5 = 20.
         /// </summary>
         private static void CopyCellValue(IQMStructure rawDataItem, IQMStructure currentFinishedListItem, OperandWidth operandWidth)
         {

             if (!currentFinishedListItem.IsAHwObject)
             {
                 currentFinishedListItem.IsAHwObject = rawDataItem.IsAHwObject;
             }

             SetByteNrInWithMask(rawDataItem, currentFinishedListItem);
             var byteNr = (rawDataItem.TargetByteNr % operandWidth.GetByteSize());
             int byteIdx = 0;

             switch (operandWidth)
             {
                 case OperandWidth.Double:
                     byteIdx = 11;
                     break;
                 case OperandWidth.Word:
                     byteIdx = 9;
                     break;
                 case OperandWidth.LWord:
                     byteIdx = 15;
                     break;
                 default:                     
                     return;
             }
             
             byteIdx += byteNr;

             currentFinishedListItem.CoreObjectRef[byteIdx] = rawDataItem.CoreObjectRef[byteIdx];
         }

         /// <summary>
         /// Merges a Long entry above the cursor row. For distance 3, 2, 1 or 0 between the last
         /// row's byte and the entry's byte, it updates the last 4, 3, 2 or 1 rows and appends 4,
         /// 5, 6 or 7 rows, so eight rows in all. When the last row is below the entry, eight rows
         /// are appended. Distances above 3 change nothing. References go into cell 11 plus byte
         /// mod 4.
         /// </summary>
         private void AddLongAccess(IQMStructure rawDataItem, IQMStructure currentFinishedListItem, List<IQMStructure> finishedList,
             List<IQMStructure> rawDataList, int rawIdx)
         {
             if (currentFinishedListItem == null) throw new ArgumentNullException("currentFinishedListItem");
          
             if (finishedList != null)
             {
                 var finishedListInstIdx = finishedList.Count - 1;
                 var finishedListinstance = finishedList[finishedListInstIdx];

                 if (finishedListinstance.TargetByteNr >= rawDataItem.TargetByteNr)
                 {
                     if (finishedListinstance.TargetByteNr - rawDataItem.TargetByteNr == 3)
                     {

                         currentFinishedListItem = finishedList[finishedListInstIdx - 3];

                         if (!rawDataItem.IsAHwObject)
                         {
                             SetByteNrInWithMask(rawDataItem, currentFinishedListItem);
                             currentFinishedListItem.CoreObjectRef[11 + (rawDataItem.TargetByteNr % 4)] = rawDataItem.CoreObjectRef[11 + (rawDataItem.TargetByteNr % 4)];
                         }
                         else
                         {
                             currentFinishedListItem.IsAHwObject = rawDataItem.IsAHwObject;
                         }

                         currentFinishedListItem = finishedList[finishedListInstIdx - 2];

                         if (!rawDataItem.IsAHwObject)
                         {
                             SetByteNrInWithMask(rawDataItem, currentFinishedListItem);
                             currentFinishedListItem.CoreObjectRef[11 + (rawDataItem.TargetByteNr % 4)] = rawDataItem.CoreObjectRef[11 + (rawDataItem.TargetByteNr % 4)];
                         }
                         else
                         {
                             currentFinishedListItem.IsAHwObject = rawDataItem.IsAHwObject;
                         }

                         currentFinishedListItem = finishedList[finishedListInstIdx - 1];

                         if (!rawDataItem.IsAHwObject)
                         {
                             if (!currentFinishedListItem.IsAHwObject)
                             {
                                 currentFinishedListItem.IsAHwObject = rawDataItem.IsAHwObject;
                             }
                             SetByteNrInWithMask(rawDataItem, currentFinishedListItem);
                             currentFinishedListItem.CoreObjectRef[11 + (rawDataItem.TargetByteNr % 4)] = rawDataItem.CoreObjectRef[11 + (rawDataItem.TargetByteNr % 4)];
                         }
                         else
                         {
                             currentFinishedListItem.IsAHwObject = rawDataItem.IsAHwObject;
                         }

                         currentFinishedListItem = finishedList[finishedListInstIdx];

                         if (!rawDataItem.IsAHwObject)
                         {
                             SetByteNrInWithMask(rawDataItem, currentFinishedListItem);
                             currentFinishedListItem.CoreObjectRef[11 + (rawDataItem.TargetByteNr % 4)] = rawDataItem.CoreObjectRef[11 + (rawDataItem.TargetByteNr % 4)];
                         }
                         else
                         {
                             currentFinishedListItem.IsAHwObject = rawDataItem.IsAHwObject;
                         }

                         // Appends four rows starting at offset 4, the bytes after the last row.
                         CreateNewEAMStructures(4, rawDataItem, finishedList, 4, rawDataList, rawIdx);
                     }

                     if (finishedListinstance.TargetByteNr - rawDataItem.TargetByteNr == 2)
                     {
                         currentFinishedListItem = finishedList[finishedListInstIdx - 2];

                         if (!rawDataItem.IsAHwObject)
                         {
                             SetByteNrInWithMask(rawDataItem, currentFinishedListItem);
                             currentFinishedListItem.CoreObjectRef[11 + (rawDataItem.TargetByteNr % 4)] = rawDataItem.CoreObjectRef[11 + (rawDataItem.TargetByteNr % 4)];
                         }
                         else
                         {
                             currentFinishedListItem.IsAHwObject = rawDataItem.IsAHwObject;
                         }

                         currentFinishedListItem = finishedList[finishedListInstIdx - 1];

                         if (!rawDataItem.IsAHwObject)
                         {
                             SetByteNrInWithMask(rawDataItem, currentFinishedListItem);
                             currentFinishedListItem.CoreObjectRef[11 + (rawDataItem.TargetByteNr % 4)] = rawDataItem.CoreObjectRef[11 + (rawDataItem.TargetByteNr % 4)];
                         }
                         else
                         {
                             currentFinishedListItem.IsAHwObject = rawDataItem.IsAHwObject;
                         }

                         currentFinishedListItem = finishedList[finishedListInstIdx];

                         if (!rawDataItem.IsAHwObject)
                         {
                             SetByteNrInWithMask(rawDataItem, currentFinishedListItem);
                             currentFinishedListItem.CoreObjectRef[11 + (rawDataItem.TargetByteNr % 4)] = rawDataItem.CoreObjectRef[11 + (rawDataItem.TargetByteNr % 4)];
                         }
                         else
                         {
                             currentFinishedListItem.IsAHwObject = rawDataItem.IsAHwObject;
                         }

                         // Distance 2 updates the entry's first three bytes, so five rows at
                         // offsets 3 to 7 complete its eight.
                         CreateNewEAMStructures(5, rawDataItem, finishedList, 3, rawDataList, rawIdx);
                     }

                     if (finishedListinstance.TargetByteNr - rawDataItem.TargetByteNr == 1)
                     {
                         currentFinishedListItem = finishedList[finishedListInstIdx - 1];

                         if (!rawDataItem.IsAHwObject)
                         {
                             SetByteNrInWithMask(rawDataItem, currentFinishedListItem);
                             currentFinishedListItem.CoreObjectRef[11 + (rawDataItem.TargetByteNr % 4)] = rawDataItem.CoreObjectRef[11 + (rawDataItem.TargetByteNr % 4)];
                         }
                         else
                         {
                             currentFinishedListItem.IsAHwObject = rawDataItem.IsAHwObject;
                         }

                         currentFinishedListItem = finishedList[finishedListInstIdx];

                         if (!rawDataItem.IsAHwObject)
                         {
                             SetByteNrInWithMask(rawDataItem, currentFinishedListItem);
                             currentFinishedListItem.CoreObjectRef[11 + (rawDataItem.TargetByteNr % 4)] = rawDataItem.CoreObjectRef[11 + (rawDataItem.TargetByteNr % 4)];
                         }
                         else
                         {
                             currentFinishedListItem.IsAHwObject = rawDataItem.IsAHwObject;
                         }
                         // After the two updated rows, six rows at offsets 2 to 7 complete the
                         // eight.
                         CreateNewEAMStructures(6, rawDataItem, finishedList, 2, rawDataList, rawIdx);
                     }

                     if (finishedListinstance.TargetByteNr - rawDataItem.TargetByteNr == 0)
                     {
                         currentFinishedListItem = finishedList[finishedListInstIdx];

                         if (!rawDataItem.IsAHwObject)
                         {
                             SetByteNrInWithMask(rawDataItem, currentFinishedListItem);
                             currentFinishedListItem.CoreObjectRef[11 + (rawDataItem.TargetByteNr % 4)] = rawDataItem.CoreObjectRef[11 + (rawDataItem.TargetByteNr % 4)];
                         }
                         else
                         {
                             currentFinishedListItem.IsAHwObject = rawDataItem.IsAHwObject;
                         }

                         // Only the entry's first byte exists as a row, so seven rows at offsets 1
                         // to 7 follow.
                         CreateNewEAMStructures(7, rawDataItem, finishedList, 1, rawDataList, rawIdx);
                     }
                 }
                 else
                 {
                     CreateNewEAMStructures(8, rawDataItem, finishedList, 0, rawDataList, rawIdx);
                 }
             }
         }

         /// <summary>
         /// Merges a double into the cursor row, which has the same byte, and the next three rows,
         /// appending any that are missing so it spans four. With one following row, that row is
         /// updated, two rows are appended at offsets 2 and 3, and the fourth check then sees the
         /// new row at cursor plus 3 and adds a width slot to it. With no following row, three rows
         /// are appended at offsets 1 to 3.
         /// </summary>
         private void UpdateDoubleAccess(IQMStructure rawDataListInstance, IQMStructure currentFinishedListInstance, List<IQMStructure> finishedList, int finishedListIdx,
             List<IQMStructure> rawDataList, int rawIdx)
         {
             SetByteNrInWithMask(rawDataListInstance, currentFinishedListInstance);
             currentFinishedListInstance.CoreObjectRef[11 + (rawDataListInstance.TargetByteNr % 4)] = rawDataListInstance.CoreObjectRef[11 + (rawDataListInstance.TargetByteNr % 4)];

             if (finishedList.Count > (finishedListIdx + 1))
             {
                 var item3 = finishedList[finishedListIdx + 1];
                 SetByteNrInWithMask(rawDataListInstance, item3);
                 item3.CoreObjectRef[11 + (rawDataListInstance.TargetByteNr % 4)] = rawDataListInstance.CoreObjectRef[11 + (rawDataListInstance.TargetByteNr % 4)];

                 if (finishedList.Count > (finishedListIdx + 2))
                 {
                     item3 = finishedList[finishedListIdx + 2];
                     SetByteNrInWithMask(rawDataListInstance, item3);
                     item3.CoreObjectRef[11 + (rawDataListInstance.TargetByteNr % 4)] = rawDataListInstance.CoreObjectRef[11 + (rawDataListInstance.TargetByteNr % 4)];
                 }
                 else if (finishedList.Count <= (finishedListIdx + 3))
                 {
                     CreateNewEAMStructures(2, rawDataListInstance, finishedList, 2, rawDataList, rawIdx);
                 }

                 if (finishedList.Count > (finishedListIdx + 3))
                 {
                     item3 = finishedList[finishedListIdx + 3];
                     SetByteNrInWithMask(rawDataListInstance, item3);
                     item3.CoreObjectRef[11 + (rawDataListInstance.TargetByteNr % 4)] = rawDataListInstance.CoreObjectRef[11 + (rawDataListInstance.TargetByteNr % 4)];
                 }
                 else
                 {
                     CreateNewEAMStructures(1, rawDataListInstance, finishedList, 3, rawDataList, rawIdx);
                 }
             }
             else
             {
                 CreateNewEAMStructures(3, rawDataListInstance, finishedList, 1, rawDataList, rawIdx);
             }
         }
         #endregion

         #region LWordAccess
         /// <summary>
         /// Merges an LWord into up to eight rows from the cursor. Each row in range gets a width
         /// slot and cell 15 plus byte mod 8, so an LWord at byte 16 uses cell 15. The cursor row
         /// also gets that cell on each pass. Past the list's end no rows are appended, so near the
         /// end the LWord covers fewer than eight rows.
         /// </summary>
         private void UpdateLWordAccess(IQMStructure rawDataItem, IQMStructure currentConditionedListItem, List<IQMStructure> conditionedList, int conditionedListIndex)
         {
             var byteValue = (rawDataItem.TargetByteNr % 8);
             for (int i = 0; i < 8; i++)
             {

                 if (conditionedList.Count > (conditionedListIndex + i))
                 {
                     int byteValue2 = 15 + byteValue;
                     var item = conditionedList[conditionedListIndex + i];

                     for (int j = 0; j < 8; j++)
                     {
                         if (item.TargetWidthMask[j, 1] == 0)
                         {
                             item.CoreObjectRef[byteValue2] = rawDataItem.CoreObjectRef[byteValue2];
                             item.TargetWidthMask[j, 0] = rawDataItem.TargetByteNr;
                             item.TargetWidthMask[j, 1] = rawDataItem.TargetWidthMask[0, 1];
                             break;
                         }
                     }

                     currentConditionedListItem.CoreObjectRef[byteValue2] = rawDataItem.CoreObjectRef[byteValue2];
                 }
             }
         }
         #endregion

         /// <summary>
         /// Appends rows for a raw entry unless the memory filter logic takes the entry and returns
         /// true, in which case nothing is appended. Each new row is a fresh structure at byte raw
         /// plus startAddress plus i, with cloned width mask and references and the entry's flags.
         /// Three rows at start 1 for raw byte 20 give bytes 21, 22 and 23; zero or negative counts
         /// append nothing.
         /// </summary>
         private void CreateNewEAMStructures(int instances, IQMStructure rawDataItem, List<IQMStructure> conditionedDataList, int startAddress,
             List<IQMStructure> rawDataList, int rawIdx)
         {
             if (conditionedDataList == null)
             {
                 return;
             }

             if (FilterLogic.IsMemoryFilterSet)
             {
                 bool b = FilterLogic.CreateFilterSpezificTags(rawDataItem, conditionedDataList, rawDataList, rawIdx);
                 if (b)
                 {
                     return;
                 }
             }

             for (var i = 0; i < instances; i++)
             {
                 var e = new IQMStructure();

                 // Only a single row copies the bit mask; rows for wider accesses keep a new
                 // structure's default mask, so bit marks do not spread over several bytes.
                 if (instances == 1)
                 {
                     e.TargetBitMask = (int[,,])rawDataItem.TargetBitMask.Clone();
                 }

                 e.TargetRange = rawDataItem.TargetRange;
                 e.TargetByteNr = rawDataItem.TargetByteNr + startAddress + i;
                 e.TargetWidthMask = (int[,])rawDataItem.TargetWidthMask.Clone();
                 // Cloning the arrays means later changes to one row's mask or reference cells do
                 // not show in the raw entry or other rows.
                 e.CoreObjectRef = rawDataItem.CoreObjectRef.Clone() as ICoreObject[];
                 e.IsAHwObject = rawDataItem.IsAHwObject;
                 e.IsAPointer = rawDataItem.IsAPointer;
                 e.IsAIecplObject = rawDataItem.IsAIecplObject;
                 e.IsOverLapping = rawDataItem.IsOverLapping;
                 conditionedDataList.Add(e);
             }
         }

         /// <summary>
         /// Copies the byte number in the existing byte.
         /// </summary>
         private static void SetByteNrInWithMask(IQMStructure rawDataItem, IQMStructure currentFinishedListItem)
         {
             // Takes the first of eight width slots whose width column is 0, writes the entry's
             // byte and its width from slot 0, and copies cell 8 from the entry, which replaces
             // the row's cell 8 even for word and wider accesses. When all eight slots are used,
             // nothing changes, cell 8 included.
             var byteValue = 8;
             for (int i = 0; i < byteValue; i++)
             {
                 if (currentFinishedListItem.TargetWidthMask[i, 1] == 0)
                 {
                     currentFinishedListItem.CoreObjectRef[8] = rawDataItem.CoreObjectRef[8];
                     currentFinishedListItem.TargetWidthMask[i, 0] = rawDataItem.TargetByteNr;
                     currentFinishedListItem.TargetWidthMask[i, 1] = rawDataItem.TargetWidthMask[0, 1];
                     break;
                 }
             }
         }

         #region Grid
         /// <summary>
         /// Looks up the grid object whose tag name matches the find text.
         /// </summary>
         /// <param name="findInfos">IDictionary with find informations and start object</param>
         /// <returns>Found IQM structure</returns>
         public override IDomainGridObject Lookup(object findInfos)
         {
             // Expects a dictionary with exactly one entry, keyed by the find arguments and
             // holding the start row or null; any other argument falls through to null.
             var findInfo = findInfos as IDictionary<Automation.FrameApplication.FindReplace.FindReplaceDataContainerDefault, IDomainGridObject>;

             if (findInfo != null && findInfo.Count == 1)
             {
                 Automation.FrameApplication.FindReplace.FindReplaceDataContainerDefault findArgs = null;
                 IDomainGridObject startObject = null;

                 int startDataIndex = 0;
                 foreach (KeyValuePair<Automation.FrameApplication.FindReplace.FindReplaceDataContainerDefault, IDomainGridObject> kvp in findInfo)
                 {
                     findArgs = kvp.Key;

                     if (kvp.Value != null)
                     {
                         startObject = kvp.Value;
                         // FindDeep gives -1 for a start row not in the list, so a forward search
                         // then begins at row 0.
                         startDataIndex = FindDeep(startObject);
                     }
                 }

                 if (findArgs != null)
                 {
                     if (findArgs.SearchDirection == FindReplace.SearchDirection.Forwards)
                     {
                         // Each row after the start row is scanned once. A forward search
                         // returns the first match after the start row.
                         for (int i = startObject != null ? startDataIndex + 1 : 0; i < m_ObjectList.Count; i++)
                         {
                             // Each row is cast to IQMObject, so an entry of another type throws
                             // InvalidCastException here.
                             var item = (IQMObject)m_ObjectList[i];
                             {
                                 // A row matches when any non-null reference cell has an attribute
                                 // name equal to the find text.
                                 foreach (ICoreObject column in item.IQMStructure.CoreObjectRef)
                                 {
                                     if (column != null)
                                     {
                                         ICoreAttributes address = column.GetAttributeSet<ICoreAttributes>();
                                         // Without match case a name that differs continues with
                                         // the next cell, so the exact-case test below runs only
                                         // when MatchCase is set.
                                         if (!findArgs.MatchCase && address != null)
                                         {
                                             var addressString = address.Name.ToLowerInvariant();
                                             if (!addressString.Equals(findArgs.FindText.ToLowerInvariant()))
                                             {
                                                 continue;
                                             }
                                             return item;
                                         }
                                         if (address != null && address.Name.Equals(findArgs.FindText))
                                         {
                                             return item;
                                         }

                                     }
                                 }
                             }
                         }
                     }

                     if (findArgs.SearchDirection == FindReplace.SearchDirection.Backwards)
                     {
                         // A backward search scans from the row before the start row, or from the last row.
                         for (int i = startObject != null && startDataIndex >= 0 ? startDataIndex - 1 : m_ObjectList.Count - 1; i >= 0; i--)
                         {
                             // A start row not in the list gives index -1, which fails the test
                             // above, so the backward search then starts at the last row.
                             var qmObj = m_ObjectList[i] as IQMObject;

                             // The loop runs down to bit cell 0, so every cell is checked.
                             for (int j = qmObj.IQMStructure.CoreObjectRef.Length - 1; j >= 0 ; j--)
                             {
                                 if (qmObj.IQMStructure.CoreObjectRef[j] != null)
                                 {
                                     ICoreAttributes address = qmObj.IQMStructure.CoreObjectRef[j].GetAttributeSet<ICoreAttributes>();

                                     // Comparison mirrors the forward search: lower-invariant text
                                     // without match case, exact text otherwise.
                                     if (!findArgs.MatchCase && address != null)
                                     {
                                         var addressString = address.Name.ToLowerInvariant();
                                         if (addressString.Equals(findArgs.FindText.ToLowerInvariant()))
                                         {
                                             return qmObj;
                                         }     
                                     }
                                     else if(address != null && address.Name.Equals(findArgs.FindText))
                                     {
                                         return qmObj;
                                     }
                                 }                                 
                             }
                         }
                     }
                 }
             }
             // Null when the dictionary had no single entry, there were no find arguments, or no
             // cell name matched in the chosen direction.
             return null;
         }

         /// <summary>
         /// Finds the deep.
         /// </summary>
         /// <param name="value">The value.</param>
         /// <returns>index of IQM structure in the IQMObjList</returns>
         public override int FindDeep(object value)
         {
             // Index of the row in m_ObjectList, or -1 when the value is not a row there.
             var qmObj = value as IQMObject;

             return m_ObjectList.IndexOf(qmObj);
         }

         #endregion
       
    }
}
