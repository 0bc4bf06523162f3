/*
 * Turns the filter settings of a cross-reference grid into per-address filter rows for the Input,
 * Output and Memory address ranges, and removes rows according to the view options.
 * CreateFilterSettings must run first: it copies the filter lists, keyed by start address, into
 * AssignmentFilterObject and sets the three IsXFilterSet flags. TransformFilterValues then expands
 * ranges into single addresses. While a caller walks an address-sorted raw list,
 * CreateFilterSpezificTags or CreateNonAssignedFilterTags turn matching addresses into rows of a
 * finished list and remove each consumed address from the filter list. The backward and forward
 * walks copy the overlapping wider accesses into each row.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Siemens.Automation.DomainServices;
using OperandWidth = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandWidth;

namespace Siemens.Welrator.PlcLanguages.PLCrossRef
{
    /// <summary>
    /// Holds state across calls: the filter lists in AssignmentFilterObject shrink as addresses are
    /// turned into rows, so one instance serves one filtering pass, and every method that reads
    /// AssignmentFilterObject needs CreateFilterSettings to have set it.
    /// </summary>
    public class IQMFilterLogic
    {
        /// <summary>
        /// Matches strings made only of the digits 0 to 9, such as "12"; any other text, such as
        /// "3-6", is treated as a begin-end range by TransformFilterValues.
        /// </summary>
        internal Regex m_SingleAddress = new Regex("^[0-9]+$");
        /// <summary>
        /// The three IsXFilterSet flags are computed only at the end of CreateFilterSettings and
        /// are not updated when the lists later shrink, so they still report the original setting
        /// after every address has been consumed.
        /// </summary>
        internal bool IsInputFilterSet { get; set; }

        internal bool IsOutputFilterSet { get; set; }

        internal bool IsMemoryFilterSet { get; set; }

        /// <summary>
        /// Left unchanged when the settings list holds no view options object; while it is null,
        /// CreateObjectsForViewOptionsFilter removes nothing.
        /// </summary>
        internal ViewFilterOptions ViewFilterOptions { get; set; }

        /// <summary>
        /// After CreateFilterSettings this is always a fresh copy built by that method, never the
        /// caller's object, so removing consumed addresses does not change the grid's own filter
        /// lists.
        /// </summary>
        internal AssignmentFilterObject AssignmentFilterObject { get; set; }

        /// <summary>
        /// Expects an ArrayList, because the cast throws for any other object. Each element is
        /// recognised by its exact runtime type name. Only Input, Output and Memory entries of
        /// checked ranges are copied, and each is keyed by its start address.
        /// </summary>
        internal void CreateFilterSettings(object gridFilterObject)
        {
            AssignmentFilterObject tmpAssignmentFilterObject = new AssignmentFilterObject();
            ArrayList tmpFilterObject = (ArrayList)gridFilterObject;
            for (int i = 0; i < tmpFilterObject.Count; i++)
            {
                // Types are compared by full name string, so a derived type or a type with another
                // name is ignored, and the last match in the list wins.
                if (tmpFilterObject[i].GetType().FullName == "Siemens.Simatic.PlcLanguages.PLCrossRef.ViewFilterOptions")
                {
                    ViewFilterOptions = tmpFilterObject[i] as ViewFilterOptions;
                }

                if (tmpFilterObject[i].GetType().FullName == "Siemens.Simatic.PlcLanguages.PLCrossRef.AssignmentFilterObject")
                {
                    AssignmentFilterObject = tmpFilterObject[i] as AssignmentFilterObject;
                    if (AssignmentFilterObject != null)
                    {
                        // The checked flags are copied even when the lists end up empty;
                        // CheckIfFilterIsActive then reports the range as inactive.
                        tmpAssignmentFilterObject.OnlyAssignedFlag = AssignmentFilterObject.OnlyAssignedFlag;

                        tmpAssignmentFilterObject.InputChecked = AssignmentFilterObject.InputChecked;
                        tmpAssignmentFilterObject.OutputChecked = AssignmentFilterObject.OutputChecked;
                        tmpAssignmentFilterObject.MemoryChecked = AssignmentFilterObject.MemoryChecked;

                        if (AssignmentFilterObject.InputChecked)
                        {
                            var seperator = new[] { "-" };
                            foreach (KeyValuePair<int, string> pair in AssignmentFilterObject.Input)
                            {
                                // Wildcard and empty patterns are dropped, so the copied lists
                                // hold only concrete addresses or ranges.
                                if (pair.Value != "*" && pair.Value.Length != 0)
                                {
                                    string[] stringValue = pair.Value.Split(seperator, StringSplitOptions.None);
                                    int valueKey;
                                    if (stringValue.Length > 0)
                                    {
                                        // The key is the text before the first dash, so "3-6" gets
                                        // key 3 and "12" gets key 12. Non-numeric text makes
                                        // Convert.ToInt32 throw a FormatException.
                                        valueKey = Convert.ToInt32(stringValue[0]);
                                    }
                                    else
                                    {
                                        valueKey = Convert.ToInt32(pair.Value);
                                    }

                                    // SortedList.Add throws an ArgumentException when two patterns
                                    // share a start, for example "5" and "5-7".
                                    tmpAssignmentFilterObject.Input.Add(valueKey, pair.Value);
                                }
                            }
                        }

                        // Same re-keying as for the input patterns, applied to the output list.
                        if (AssignmentFilterObject.OutputChecked)
                        {
                            var seperator = new[] { "-" };
                            foreach (KeyValuePair<int, string> pair in AssignmentFilterObject.Output)
                            {
                                if (pair.Value != "*" && pair.Value.Length != 0)
                                {
                                    string[] stringValue = pair.Value.Split(seperator, StringSplitOptions.None);
                                    int valueKey;
                                    if (stringValue.Length > 0)
                                    {
                                        valueKey = Convert.ToInt32(stringValue[0]);
                                    }
                                    else
                                    {
                                        valueKey = Convert.ToInt32(pair.Value);
                                    }

                                    tmpAssignmentFilterObject.Output.Add(valueKey, pair.Value);
                                }
                            }
                        }

                        // Same re-keying as for the input patterns, applied to the memory list.
                        if (AssignmentFilterObject.MemoryChecked)
                        {
                            var seperator = new[] { "-" };
                            foreach (KeyValuePair<int, string> pair in AssignmentFilterObject.Memory)
                            {
                                if (pair.Value != "*" && pair.Value.Length != 0)
                                {
                                    string[] stringValue = pair.Value.Split(seperator, StringSplitOptions.None);
                                    int valueKey;
                                    if (stringValue.Length > 0)
                                    {
                                        valueKey = Convert.ToInt32(stringValue[0]);
                                    }
                                    else
                                    {
                                        valueKey = Convert.ToInt32(pair.Value);
                                    }

                                    tmpAssignmentFilterObject.Memory.Add(valueKey, pair.Value);
                                }
                            }
                        }
                    }
                }
            }

            // Replaces the caller's object with the copy. If no assignment object was found, this
            // is a new default object whose flags and lists were never filled.
            AssignmentFilterObject = tmpAssignmentFilterObject;
            // The flags are taken from the filtered copy, so a range whose patterns were all
            // wildcards or empty comes out inactive.
            IsInputFilterSet = CheckIfFilterIsActive(AssignmentFilterObject.InputChecked, AssignmentFilterObject.Input.Values);

            IsOutputFilterSet = CheckIfFilterIsActive(AssignmentFilterObject.OutputChecked, AssignmentFilterObject.Output.Values);

            IsMemoryFilterSet = CheckIfFilterIsActive(AssignmentFilterObject.MemoryChecked, AssignmentFilterObject.Memory.Values);
        }

        /// <summary>
        /// True only when the range is checked, holds at least one pattern and none of them is the
        /// wildcard "*".
        /// </summary>
        private static bool CheckIfFilterIsActive(bool isChecked, ICollection<string> filterPatterns)
        {
            return isChecked && filterPatterns.Count > 0 && !filterPatterns.Contains("*");
        }

        /// <summary>
        /// Used when the "only assigned" flag is on. It turns each filter address of the entry's
        /// range that the entry's access covers into a finished row. It returns true when the
        /// range's list was non-empty or its filter was set, and false for other ranges or when the
        /// flag is off.
        /// </summary>
        internal bool CreateFilterSpezificTags(IQMStructure rawDataListInstance, List<IQMStructure> finishedList, List<IQMStructure> rawDataList, int rawIdx)
        {
            // Ranges other than Input, Output and Memory leave sortedList null; isValidRange keeps
            // that null list from being read.
            SimaticAddressRange filerType = (SimaticAddressRange)rawDataListInstance.TargetRange;
            SortedList<int, string> sortedList = null;
            bool isListSet = false;
            bool isValidRange = true;
            switch (filerType)
            {
                case SimaticAddressRange.Input:
                    sortedList = AssignmentFilterObject.Input;
                    isListSet = IsInputFilterSet;
                    break;
                case SimaticAddressRange.Output:
                    sortedList = AssignmentFilterObject.Output;
                    isListSet = IsOutputFilterSet;
                    break;
                case SimaticAddressRange.Memory:
                    sortedList = AssignmentFilterObject.Memory;
                    isListSet = IsMemoryFilterSet;
                    break;
                default:
                    isValidRange = false;
                    break;
            }

            if (isValidRange)
            {
                // Only reached with a non-empty list. Each remaining filter address is tested
                // against this raw entry.
                if (AssignmentFilterObject.OnlyAssignedFlag && sortedList.Count > 0)
                {
                    ArrayList usedAdresses = new ArrayList();
                    foreach (string value in sortedList.Values)
                    {
                        // The value must be a plain number, such as the ones TransformFilterValues
                        // produces; an unexpanded range like "3-6" would throw here.
                        int beginValue = Convert.ToInt32(value);
                        if (beginValue >= 0)
                        {
                            OperandWidth type = GetAccessType(rawDataListInstance);
                            // A bit access spans one byte; other widths take their byte span from
                            // XRefUtilities, so a double word at byte 4 covers bytes 4 to 7.
                            int byteSize = type == OperandWidth.Bit ? 1 : XRefUtilities.GetByteSize(type);

                            // Begin and end are the same address, which is the only case
                            // CreateFilterStructures accepts.
                            if (CreateFilterStructures(rawDataListInstance, finishedList, beginValue, beginValue, rawDataList, rawIdx, byteSize))
                            {
                                usedAdresses.Add(beginValue);
                            }
                        }
                    }

                    // Removal happens after the loop, because changing a SortedList while
                    // enumerating its Values makes the enumerator throw.
                    foreach (var usedAddress in usedAdresses)
                    {
                        sortedList.Remove((int)usedAddress);
                    }

                    return true;
                }
                else if (AssignmentFilterObject.OnlyAssignedFlag & isListSet)
                {
                    // The list was set but is already empty, because earlier entries consumed
                    // every address. The entry is still claimed by the filter, so the caller gets
                    // true.
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Adds a finished row for one byte address taken from a raw entry, or merges into the
        /// previous row when that row already has the same address. The new row gets the entry's
        /// own bits only when the entry starts on that byte. Otherwise it gets just the entry's
        /// width column, and then the neighbouring raw entries that overlap the byte.
        /// </summary>
        private void AddIQMObjectToFilter(IQMStructure rawDataListInstance, int address, IList<IQMStructure> finishedList, IList<IQMStructure> rawDataList, int rawIdx)
        {
            // Rows arrive in address order, so a repeated address can only match the last row; it
            // is merged instead of added twice.
            if (finishedList.Count > 0 && finishedList[finishedList.Count - 1].TargetByteNr == address)
            {
                if (HasTypeAccess(rawDataListInstance, OperandWidth.Word))
                {
                    // For a word access the column is 9 for an even start byte and 10 for an odd
                    // one; a word at byte 5 gives 5 % 2 = 1, so column 10 is copied.
                    int secondByteIndicator = rawDataListInstance.TargetByteNr % 2;
                    int arrayIdx = 9 + secondByteIndicator;
                    finishedList[finishedList.Count - 1].CoreObjectRef[arrayIdx] = rawDataListInstance.CoreObjectRef[arrayIdx];
                }

                return;
            }

            // Starts from a copy of the raw entry, then replaces its bit mask with the default
            // mask of a new structure, so no bits from another byte carry over.
            IQMStructure newEAM = new IQMStructure(rawDataListInstance);
            newEAM.TargetBitMask = new IQMStructure().TargetBitMask;
            newEAM.TargetByteNr = address;

            OperandWidth accessType = GetAccessType(rawDataListInstance);

            // The entry starts on this very byte, so its bit mask applies and is cloned to keep
            // the two rows independent.
            if (rawDataListInstance.TargetByteNr == address)
            {
                newEAM.TargetBitMask = (int[,,])rawDataListInstance.TargetBitMask.Clone();
            }
            else
            {
                // The entry starts on an earlier byte and only overlaps this one, so only the
                // reference in the column of its width at its start byte is copied. Bit accesses
                // match no case and copy nothing.
                switch (accessType)
                {
                    case OperandWidth.Byte:
                    {
                        int newIdx = XRefUtilities.GetIQMColumnIdx(accessType, rawDataListInstance.TargetByteNr);
                        newEAM.CoreObjectRef[newIdx] = rawDataListInstance.CoreObjectRef[newIdx];
                    }
                        break;
                    case OperandWidth.Word:
                    {
                        int newIdx = XRefUtilities.GetIQMColumnIdx(accessType, rawDataListInstance.TargetByteNr);
                        newEAM.CoreObjectRef[newIdx] = rawDataListInstance.CoreObjectRef[newIdx];
                    }
                        break;
                    case OperandWidth.Double:
                    {
                        int newIdx = XRefUtilities.GetIQMColumnIdx(accessType, rawDataListInstance.TargetByteNr);
                        newEAM.CoreObjectRef[newIdx] = rawDataListInstance.CoreObjectRef[newIdx];
                    }
                        break;
                    case OperandWidth.Date8:
                    {
                        int newIdx = XRefUtilities.GetIQMColumnIdx(accessType, rawDataListInstance.TargetByteNr);
                        newEAM.CoreObjectRef[newIdx] = rawDataListInstance.CoreObjectRef[newIdx];
                    }
                        break;
                }
            }

            // set overlapping coreObjRefs
            UpdateWithPreviousAccessKinds(newEAM, rawDataList, rawIdx);

            // The row is added only after both neighbour walks have filled its width slots.
            finishedList.Add(newEAM);
        }

        /// <summary>
        /// Walks backward through the raw list from the entry just below rawIdx. Each byte, word,
        /// double or date8 access that covers the row's byte is recorded in the row's first free
        /// width slot, and its reference is copied. Afterwards it runs the forward walk.
        /// </summary>
        private void UpdateWithPreviousAccessKinds(IQMStructure newEAM, IList<IQMStructure> rawDataList, int rawIdx)
        {
            int filterAddress = newEAM.TargetByteNr;
            // The conditions keep currentIdx inside the list, so a rawIdx at 0 or at Count simply
            // shortens the walk.
            for (int i = 1; (rawDataList.Count - 1 >= rawIdx - i) && (rawIdx - i) >= 0; i++)
            {
                int currentIdx = rawIdx - i;
                int currentAddress = rawDataList[currentIdx].TargetByteNr;

                // Only entries from filterAddress - 7 up to filterAddress are considered; for a
                // row at byte 10, an entry at byte 2 ends the walk. Because the walk stops rather
                // than skips, it relies on the raw list being sorted by ascending address.
                if (filterAddress - 8 >= currentAddress || currentAddress > filterAddress)
                {
                    break;
                }

                OperandWidth type = GetAccessType(rawDataList[currentIdx]);
                // Bit accesses never extend past their own byte, so they are not carried into
                // other rows.
                if (type == OperandWidth.Byte || type == OperandWidth.Word || type == OperandWidth.Double || type == OperandWidth.Date8)
                {
                    // Slot 0 of the width mask holds the entry's own start address in column 0 and
                    // its width in column 1.
                    int previousAddress = rawDataList[currentIdx].TargetWidthMask[0, 0];
                    int previousAccessType = rawDataList[currentIdx].TargetWidthMask[0, 1];

                    // A slot counts as free when its width column is 0. Only the first free slot
                    // is examined for this entry.
                    for (int byteIndex = 0; byteIndex < 8; byteIndex++)
                    {
                        if (newEAM.TargetWidthMask[byteIndex, 1] != 0)
                        {
                            continue;
                        }

                        switch (type)
                        {
                            case OperandWidth.Byte:

                                if (previousAddress != newEAM.TargetByteNr)
                                {
                                    break;
                                }

                                SetCoreObjReference(newEAM, rawDataList, currentIdx, type, previousAddress, previousAccessType, byteIndex);
                                break;
                            case OperandWidth.Word:

                                // A word covers its start byte and the next one; a word at byte 6
                                // is recorded for rows 6 and 7.
                                if (!(previousAddress == newEAM.TargetByteNr || previousAddress + 1 == newEAM.TargetByteNr))
                                {
                                    break;
                                }

                                newEAM.TargetWidthMask.SetValue(previousAddress, byteIndex, 0);
                                newEAM.TargetWidthMask.SetValue(previousAccessType, byteIndex, 1);
                                int newWordIdx = XRefUtilities.GetIQMColumnIdx(type, rawDataList[currentIdx].TargetByteNr);
                                newEAM.CoreObjectRef[newWordIdx] = rawDataList[currentIdx].CoreObjectRef[newWordIdx];
                                break;
                            case OperandWidth.Double:
                                // A double word covers four bytes, from its start address to start
                                // + 3.
                                if (
                                    !(previousAddress == newEAM.TargetByteNr ||
                                      previousAddress + 1 == newEAM.TargetByteNr ||
                                      previousAddress + 2 == newEAM.TargetByteNr ||
                                      previousAddress + 3 == newEAM.TargetByteNr)
                                    )
                                {
                                    break;
                                }

                                newEAM.TargetWidthMask.SetValue(previousAddress, byteIndex, 0);
                                newEAM.TargetWidthMask.SetValue(previousAccessType, byteIndex, 1);
                                int newDoubleIdx = XRefUtilities.GetIQMColumnIdx(type, rawDataList[currentIdx].TargetByteNr);
                                newEAM.CoreObjectRef[newDoubleIdx] = rawDataList[currentIdx].CoreObjectRef[newDoubleIdx];
                                break;
                            case OperandWidth.Date8:
                                // A date8 access covers eight bytes, from its start address to
                                // start + 7, which matches the eight-byte window of the walk.
                                if (
                                    !(previousAddress == newEAM.TargetByteNr ||
                                      previousAddress + 1 == newEAM.TargetByteNr ||
                                      previousAddress + 2 == newEAM.TargetByteNr ||
                                      previousAddress + 3 == newEAM.TargetByteNr ||
                                      previousAddress + 4 == newEAM.TargetByteNr ||
                                      previousAddress + 5 == newEAM.TargetByteNr ||
                                      previousAddress + 6 == newEAM.TargetByteNr ||
                                      previousAddress + 7 == newEAM.TargetByteNr)
                                    )
                                {
                                    break;
                                }

                                newEAM.TargetWidthMask.SetValue(previousAddress, byteIndex, 0);
                                newEAM.TargetWidthMask.SetValue(previousAccessType, byteIndex, 1);
                                int newDate8Idx = XRefUtilities.GetIQMColumnIdx(type, rawDataList[currentIdx].TargetByteNr);
                                newEAM.CoreObjectRef[newDate8Idx] = rawDataList[currentIdx].CoreObjectRef[newDate8Idx];
                                break;
                        }

                        // Leaves the slot loop after the first free slot, whether or not the
                        // access covered the byte, so each raw entry fills at most one slot.
                        break;
                    }
                }
            }

            // Always chained here, so every caller of the backward walk also gets the entries
            // after rawIdx.
            UpdateWithNextAccessKinds(newEAM, rawDataList, rawIdx);
        }

        /// <summary>
        /// Records one access in width slot j as address and width, then copies the source entry's
        /// reference in the column of that width at the source's start byte.
        /// </summary>
        private static void SetCoreObjReference(IQMStructure newEAM, IList<IQMStructure> rawDataList, int rawIndex, OperandWidth width, int previousAddress, int previousAccessType, int j)
        {
            newEAM.TargetWidthMask.SetValue(previousAddress, j, 0);
            newEAM.TargetWidthMask.SetValue(previousAccessType, j, 1);
            int newBitIdx = XRefUtilities.GetIQMColumnIdx(width, rawDataList[rawIndex].TargetByteNr);
            newEAM.CoreObjectRef[newBitIdx] = rawDataList[rawIndex].CoreObjectRef[newBitIdx];
        }

        /// <summary>
        /// Same slot filling as the backward walk, but over the entries after rawIdx that do not
        /// start above the row's byte. These are entries on the same byte, or between an earlier
        /// wide access and the row.
        /// </summary>
        private void UpdateWithNextAccessKinds(IQMStructure newEAM, IList<IQMStructure> rawDataList, int rawIdx)
        {
            int filterAddress = newEAM.TargetByteNr;
            // The loop ends at the first entry above the row's address. For a row at byte 6 built
            // from a double word at byte 4, entries at bytes 5 and 6 are visited and one at byte 7
            // stops it.
            for (int i = 1; rawDataList.Count - 1 >= rawIdx + i && rawDataList[rawIdx + i].TargetByteNr <= filterAddress; i++)
            {
                int currentIdx = rawIdx + i;
                int currentAddress = rawDataList[currentIdx].TargetByteNr;

                // Repeats the window test of the backward walk. With the loop condition, only
                // entries from filterAddress - 7 to filterAddress get through.
                if (filterAddress - 8 >= currentAddress || currentAddress > filterAddress)
                {
                    break;
                }

                OperandWidth type = GetAccessType(rawDataList[currentIdx]);

                if (type == OperandWidth.Byte || type == OperandWidth.Word || type == OperandWidth.Double || type == OperandWidth.Date8)
                {
                    // The entry's own start address and width, read from slot 0 of its width mask.
                    int nextChangedAddress = rawDataList[currentIdx].TargetWidthMask[0, 0];
                    int nextChangedWidth = rawDataList[currentIdx].TargetWidthMask[0, 1];

                    for (int byteIndex = 0; byteIndex < 8; byteIndex++)
                    {
                        if (newEAM.TargetWidthMask[byteIndex, 1] != 0)
                        {
                            continue;
                        }

                        switch (type)
                        {
                            case OperandWidth.Byte:
                                // A byte access is recorded only for a row on its own address.
                                if (nextChangedAddress != newEAM.TargetByteNr)
                                {
                                    break;
                                }

                                newEAM.TargetWidthMask.SetValue(nextChangedAddress, byteIndex, 0);
                                newEAM.TargetWidthMask.SetValue(nextChangedWidth, byteIndex, 1);
                                int newBitIdx = XRefUtilities.GetIQMColumnIdx(type, rawDataList[currentIdx].TargetByteNr);
                                newEAM.CoreObjectRef[newBitIdx] = rawDataList[currentIdx].CoreObjectRef[newBitIdx];
                                break;
                            case OperandWidth.Word:

                                if (!(nextChangedAddress == newEAM.TargetByteNr || nextChangedAddress + 1 == newEAM.TargetByteNr))
                                {
                                    break;
                                }

                                newEAM.TargetWidthMask.SetValue(nextChangedAddress, byteIndex, 0);
                                newEAM.TargetWidthMask.SetValue(nextChangedWidth, byteIndex, 1);
                                int newWordIdx = XRefUtilities.GetIQMColumnIdx(type, rawDataList[currentIdx].TargetByteNr);
                                newEAM.CoreObjectRef[newWordIdx] = rawDataList[currentIdx].CoreObjectRef[newWordIdx];
                                break;
                            case OperandWidth.Double:

                                if (
                                    !(nextChangedAddress == newEAM.TargetByteNr ||
                                      nextChangedAddress + 1 == newEAM.TargetByteNr ||
                                      nextChangedAddress + 2 == newEAM.TargetByteNr ||
                                      nextChangedAddress + 3 == newEAM.TargetByteNr)
                                    )
                                {
                                    break;
                                }

                                newEAM.TargetWidthMask.SetValue(nextChangedAddress, byteIndex, 0);
                                newEAM.TargetWidthMask.SetValue(nextChangedWidth, byteIndex, 1);
                                int newDoubleIdx = XRefUtilities.GetIQMColumnIdx(type, rawDataList[currentIdx].TargetByteNr);
                                newEAM.CoreObjectRef[newDoubleIdx] = rawDataList[currentIdx].CoreObjectRef[newDoubleIdx];
                                break;
                            case OperandWidth.Date8:
                                if (
                                    !(nextChangedAddress == newEAM.TargetByteNr ||
                                      nextChangedAddress + 1 == newEAM.TargetByteNr ||
                                      nextChangedAddress + 2 == newEAM.TargetByteNr ||
                                      nextChangedAddress + 3 == newEAM.TargetByteNr ||
                                      nextChangedAddress + 4 == newEAM.TargetByteNr ||
                                      nextChangedAddress + 5 == newEAM.TargetByteNr ||
                                      nextChangedAddress + 6 == newEAM.TargetByteNr ||
                                      nextChangedAddress + 7 == newEAM.TargetByteNr)
                                    )
                                {
                                    break;
                                }

                                newEAM.TargetWidthMask.SetValue(nextChangedAddress, byteIndex, 0);
                                newEAM.TargetWidthMask.SetValue(nextChangedWidth, byteIndex, 1);
                                int newDate8Idx = XRefUtilities.GetIQMColumnIdx(type, rawDataList[currentIdx].TargetByteNr);
                                newEAM.CoreObjectRef[newDate8Idx] = rawDataList[currentIdx].CoreObjectRef[newDate8Idx];
                                break;
                        }

                        // As in the backward walk, only the first free slot is used for each
                        // entry.
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Adds a row for the filter address when the "only assigned" flag is on, begin equals end,
        /// and the address lies within the entry's byte span. For example, an entry at byte 4 with
        /// byteSize 4 and filter address 6 matches at i = 2 and adds a row for byte 6.
        /// </summary>
        private bool CreateFilterStructures(IQMStructure rawDataListInstance, IList<IQMStructure> finishedList, int beginFilterValue, int endFilterValue, IList<IQMStructure> rawDataList, int rawIdx, int byteSize)
        {
            int actualAddrss = rawDataListInstance.TargetByteNr;

            if (AssignmentFilterObject.OnlyAssignedFlag && beginFilterValue == endFilterValue)
            {
                for (int i = 0; i < byteSize; i++)
                {
                    if (actualAddrss + i == beginFilterValue)
                    {
                        AddIQMObjectToFilter(rawDataListInstance, beginFilterValue, finishedList, rawDataList, rawIdx);
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Compares the width in slot 0, the entry's own access, with the given width.
        /// </summary>
        private static bool HasTypeAccess(IQMStructure rawDataListInstance, OperandWidth type)
        {
            return rawDataListInstance.TargetWidthMask[0, 1] == (int)type;
        }

        /// <summary>
        /// The entry's own access width is the value stored in column 1 of slot 0 of its width
        /// mask.
        /// </summary>
        private static OperandWidth GetAccessType(IQMStructure rawDataListInstance)
        {
            return (OperandWidth)rawDataListInstance.TargetWidthMask[0, 1];
        }

        /// <summary>
        /// Drops the lowest Input or Output filter pattern once the next raw entry starts above it,
        /// so patterns already passed by the address-ordered scan are not tested again. Memory
        /// patterns are not touched here, and nothing happens at the last entry.
        /// </summary>
        internal void RemoveFilterValue(IQMStructure currentRawItem, List<IQMStructure> rawDataList, int rawIdx)
        {
            if (rawDataList.Count - 1 >= rawIdx + 1)
            {
                IQMStructure compareMember = rawDataList[rawIdx + 1];

                // Runs only when the address grows from this entry to the next, so several entries
                // on the same byte keep the pattern.
                if (compareMember != null && (currentRawItem.TargetByteNr < compareMember.TargetByteNr && AssignmentFilterObject != null))
                {
                    SimaticAddressRange filerType = (SimaticAddressRange)currentRawItem.TargetRange;
                    if (filerType == SimaticAddressRange.Input && AssignmentFilterObject.Input.Count > 0)
                    {
                        var seperator = new[] { "-" };
                        // Values[0] is the pattern with the lowest key, which is the next one the
                        // scan reaches.
                        string[] stringValue = AssignmentFilterObject.Input.Values[0].Split(seperator, StringSplitOptions.None);
                        if (stringValue.Length > 1)
                        {
                            // For a range, the end decides: "3-6" is dropped when the next entry
                            // is at byte 8 and kept when it is at byte 5.
                            if (compareMember.TargetByteNr > Convert.ToInt32(stringValue[1]))
                            {
                                AssignmentFilterObject.Input.RemoveAt(0);
                            }
                        }
                        else
                        {
                            // For a single address, "6" is dropped once the next entry lies at
                            // byte 7 or above.
                            if (compareMember.TargetByteNr > Convert.ToInt32(AssignmentFilterObject.Input.Values[0]))
                            {
                                AssignmentFilterObject.Input.RemoveAt(0);
                            }
                        }
                    }

                    // Same pruning for the output patterns.
                    if (filerType == SimaticAddressRange.Output && AssignmentFilterObject.Output.Count > 0)
                    {
                        var seperator = new[] { "-" };
                        string[] stringValue = AssignmentFilterObject.Output.Values[0].Split(seperator, StringSplitOptions.None);
                        if (stringValue.Length > 1)
                        {
                            if (compareMember.TargetByteNr > Convert.ToInt32(stringValue[1]))
                            {
                                AssignmentFilterObject.Output.RemoveAt(0);
                            }
                        }
                        else
                        {
                            if (compareMember.TargetByteNr > Convert.ToInt32(AssignmentFilterObject.Output.Values[0]))
                            {
                                AssignmentFilterObject.Output.RemoveAt(0);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Removes tags from the list in place according to the view options. With only used
        /// addresses selected, it drops tags with no bit reference and no recorded width. With only
        /// free hardware addresses selected, it drops every tag that is not a hardware object, and
        /// hardware tags that count as used. When both options are equal or absent, the list is
        /// left unchanged.
        /// </summary>
        internal void CreateObjectsForViewOptionsFilter(List<IQMStructure> tags)
        {
            // A null or empty list returns at once without reading the options.
            if (tags == null || tags.Count == 0)
            {
                return;
            }

            // Used addresses only: a tag is kept when any bit cell or any of its first seven width
            // slots is set.
            if (ViewFilterOptions != null && (ViewFilterOptions.UsedAddresses == true && ViewFilterOptions.FreeHardwareAddresses == false))
            {
                ArrayList indexesOfToDeleteMembers = new ArrayList();
                for (int tagIdx = 0; tagIdx < tags.Count; tagIdx++)
                {
                    bool foundUsage = false;
                    // A bit cell value of 0xFF is treated as "no reference"; any other value marks
                    // the tag as used.
                    int[,,] bitMask = tags[tagIdx].TargetBitMask;
                    int upperBound0 = bitMask.GetUpperBound(0);
                    int upperBound1 = bitMask.GetUpperBound(1);
                    int upperBound2 = bitMask.GetUpperBound(2);

                    for (int i = bitMask.GetLowerBound(0); i <= upperBound0 && !foundUsage; i++)
                    {
                        for (int j = bitMask.GetLowerBound(1); j <= upperBound1 && !foundUsage; j++)
                        {
                            // The break leaves only the innermost loop; foundUsage then stops the
                            // two outer loops as well.
                            for (int l = bitMask.GetLowerBound(2); l <= upperBound2; l++)
                            {
                                int objRef = bitMask[i, j, l];
                                if (objRef != 0xFF)
                                {
                                    foundUsage = true;
                                    break;
                                }
                            }
                        }
                    }

                    if (!foundUsage)
                    {
                        // Checked only for tags without bit references: a width slot other than
                        // Void, such as one filled by a neighbour walk, still marks the tag as
                        // used.
                        for (int k = 0; k < 7; k++)
                        {
                            if (tags[tagIdx].TargetWidthMask[k, 1] != (int)OperandWidth.Void)
                            {
                                foundUsage = true;
                                break;
                            }
                        }

                        if (!foundUsage)
                        {
                            indexesOfToDeleteMembers.Add(tagIdx);
                        }
                    }
                }

                // Indices were collected in ascending order, and each RemoveAt shifts later items
                // down by one, so the remaining indices are decremented. For deletions at 2 and 5,
                // item 2 is removed, then 5 becomes 4, which is still the original item 5.
                for (int idx = 0; idx < indexesOfToDeleteMembers.Count; idx++)
                {
                    int currentDeleteIdx = (int)indexesOfToDeleteMembers[idx];
                    tags.RemoveAt(currentDeleteIdx);

                    if (indexesOfToDeleteMembers.Count - 1 >= idx + 1)
                    {
                        for (int i = idx + 1; i < indexesOfToDeleteMembers.Count; i++)
                        {
                            indexesOfToDeleteMembers[i] = (int)indexesOfToDeleteMembers[i] - 1;
                        }
                    }
                }
            }

            // Free hardware addresses only: foundUsage here means "remove", so the tags that
            // survive are hardware objects considered free.
            if (ViewFilterOptions != null && (ViewFilterOptions.UsedAddresses == false && ViewFilterOptions.FreeHardwareAddresses == true))
            {
                ArrayList indexesOfToDeleteMembers = new ArrayList();
                for (int tagIdx = 0; tagIdx < tags.Count; tagIdx++)
                {
                    IQMStructure currentMember = tags[tagIdx];
                    bool foundUsage = false;
                    // Tags that are not hardware objects are always removed in this mode.
                    if (currentMember.IsAHwObject)
                    {
                        if (!currentMember.IsOverLapping)
                        {
                            // For a non-overlapping tag, any 0xFF among the eight cells of the
                            // first row means at least one bit is free, so the tag is kept. It
                            // counts as used only when all eight hold references.
                            for (int j = 0; j < 8; j++)
                            {
                                if (currentMember.TargetBitMask[0, 0, j] == 0xFF)
                                {
                                    foundUsage = false;
                                    break;
                                }

                                foundUsage = true;
                            }
                        }

                        // An overlapping tag is used when any of its first seven width slots
                        // records an access.
                        if (!foundUsage && currentMember.IsOverLapping)
                        {
                            for (int j = 0; j < 7; j++)
                            {
                                if (tags[tagIdx].TargetWidthMask[j, 1] != (int)OperandWidth.Void)
                                {
                                    foundUsage = true;
                                    break;
                                }
                            }
                        }
                    }
                    else
                    {
                        foundUsage = true;
                    }

                    if (foundUsage)
                    {
                        indexesOfToDeleteMembers.Add(tagIdx);
                    }
                }

                // Same index-shifting deletion as in the used-addresses branch.
                for (int idx = 0; idx < indexesOfToDeleteMembers.Count; idx++)
                {
                    int currentDeleteIdx = (int)indexesOfToDeleteMembers[idx];
                    tags.RemoveAt(currentDeleteIdx);

                    if (indexesOfToDeleteMembers.Count - 1 >= idx + 1)
                    {
                        for (int i = idx + 1; i < indexesOfToDeleteMembers.Count; i++)
                        {
                            indexesOfToDeleteMembers[i] = (int)indexesOfToDeleteMembers[i] - 1;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Expands the patterns of one range into one entry per address, so the row-building
        /// methods can treat every value as a plain number. Only the block for the requested range
        /// runs, so the shared transformedList collects one range's values at a time.
        /// </summary>
        internal void TransformFilterValues(SimaticAddressRange range)
        {
            SortedList<int, string> transformedList = new SortedList<int, string>();

            if (range == SimaticAddressRange.Input && AssignmentFilterObject.InputChecked && AssignmentFilterObject.Input.Count > 0)
            {
                foreach (string inputFilter in AssignmentFilterObject.Input.Values)
                {
                    // A plain address keeps its original text as the value.
                    if (m_SingleAddress.IsMatch(inputFilter))
                    {
                        int singleValue = Convert.ToInt32(inputFilter);
                        transformedList.Add(singleValue, inputFilter);
                    }
                    else
                    {
                        char[] seperator = "-".ToCharArray();

                        // Anything that is not a plain address is read as "begin-end"; text
                        // without a dash leaves no second part and throws on addressRange[1].
                        string[] addressRange = inputFilter.Split(seperator);
                        int beginValue = Convert.ToInt32(addressRange[0]);
                        int endValue = Convert.ToInt32(addressRange[1]);

                        // "3-5" becomes keys 3, 4 and 5 with values "3", "4" and "5"; a reversed
                        // range such as "5-3" adds nothing.
                        for (int i = beginValue; i <= endValue; i++)
                        {
                            // Overlapping patterns, such as "4" together with "3-5", make
                            // SortedList.Add throw an ArgumentException on the repeated key.
                            transformedList.Add(i, i.ToString(CultureInfo.InvariantCulture));
                        }
                    }
                }

                // Replaces the range's list with the expanded one.
                AssignmentFilterObject.SetInput(transformedList);
            }

            // Same expansion for the output patterns.
            if (range == SimaticAddressRange.Output && AssignmentFilterObject.OutputChecked && AssignmentFilterObject.Output.Count > 0)
            {
                foreach (string outputFilter in AssignmentFilterObject.Output.Values)
                {
                    if (m_SingleAddress.IsMatch(outputFilter))
                    {
                        int singleValue = Convert.ToInt32(outputFilter);
                        transformedList.Add(singleValue, outputFilter);
                    }
                    else
                    {
                        char[] seperator = "-".ToCharArray();

                        string[] addressRange = outputFilter.Split(seperator);
                        int beginValue = Convert.ToInt32(addressRange[0]);
                        int endValue = Convert.ToInt32(addressRange[1]);

                        for (int i = beginValue; i <= endValue; i++)
                        {
                            transformedList.Add(i, i.ToString(CultureInfo.InvariantCulture));
                        }
                    }
                }

                AssignmentFilterObject.SetOutput(transformedList);
            }

            // Same expansion for the memory patterns.
            if (range == SimaticAddressRange.Memory && AssignmentFilterObject.MemoryChecked && AssignmentFilterObject.Memory.Count > 0)
            {
                foreach (string memoryFilter in AssignmentFilterObject.Memory.Values)
                {
                    if (m_SingleAddress.IsMatch(memoryFilter))
                    {
                        int singleValue = Convert.ToInt32(memoryFilter);
                        transformedList.Add(singleValue, memoryFilter);
                    }
                    else
                    {
                        char[] seperator = "-".ToCharArray();

                        string[] addressRange = memoryFilter.Split(seperator);
                        int beginValue = Convert.ToInt32(addressRange[0]);
                        int endValue = Convert.ToInt32(addressRange[1]);

                        for (int i = beginValue; i <= endValue; i++)
                        {
                            transformedList.Add(i, i.ToString());
                        }
                    }
                }

                AssignmentFilterObject.SetMemory(transformedList);
            }
        }

        /// <summary>
        /// Adds an empty finished row for a filter address that the current raw entry does not
        /// cover. Any wider accesses in the raw list that reach that byte are copied into it
        /// through the neighbour walks. Needs a non-empty raw list and a valid rawIdx. rawIdx is a
        /// local copy, so the caller's position is unchanged.
        /// </summary>
        private bool CreateNewDummyFilterTag(int address, ICollection<IQMStructure> finishedList, IQMStructure rawDataInstance, int rawIdx, List<IQMStructure> rawDataList)
        {
            // With no finished list there is nowhere to add a row; the address still counts as
            // handled.
            if (finishedList == null)
            {
                return true;
            }

            // Moves forward to the first entry at or above the address, or stops on the last entry
            // when every entry lies below it.
            while (rawDataList[rawIdx].TargetByteNr < address)
            {
                if (rawDataList.Count - 1 >= rawIdx + 1)
                {
                    rawIdx++;
                }
                else
                {
                    if (rawDataList.Count == (rawIdx + 1))
                    {
                        break;
                    }
                    else
                    {
                        return false;
                    }
                }
            }

            // The new row has only the range and the address; its bits and width slots keep the
            // defaults of a new structure.
            IQMStructure newEAM = new IQMStructure();
            newEAM.TargetRange = rawDataInstance.TargetRange;
            newEAM.TargetByteNr = address;

            // The backward walk starts one entry below rawIdx, so it begins with the entry just
            // below the address; when every entry lies below the address, rawIdx moves one past
            // the last entry. This lets wider accesses that end on this byte be attached to the
            // empty row.
            if (rawDataList[rawIdx].TargetByteNr < address)
            {
                rawIdx++;
            }

            // set changed value directs
            UpdateWithPreviousAccessKinds(newEAM, rawDataList, rawIdx);
            // Added after the walks so the row already holds the overlapping accesses.
            finishedList.Add(newEAM);
            return true;
        }

        /// <summary>
        /// Like CreateFilterSpezificTags, but not limited by the "only assigned" flag. Each
        /// remaining filter address of the entry's range becomes a row, either from this entry or
        /// as an empty row, and is then removed from the list. Returns true when the list was
        /// non-empty or the filter was set, and false otherwise or for other ranges.
        /// </summary>
        internal bool CreateNonAssignedFilterTags(IQMStructure rawDataListInstance, List<IQMStructure> finishedList, List<IQMStructure> rawDataList, int rawIdx)
        {
            SimaticAddressRange filerType = (SimaticAddressRange)rawDataListInstance.TargetRange;
            SortedList<int, string> sortedList = null;
            bool isListSet = false;
            bool isValidRange = true;
            switch (filerType)
            {
                case SimaticAddressRange.Input:
                    sortedList = AssignmentFilterObject.Input;
                    isListSet = IsInputFilterSet;
                    break;
                case SimaticAddressRange.Output:
                    sortedList = AssignmentFilterObject.Output;
                    isListSet = IsOutputFilterSet;
                    break;
                case SimaticAddressRange.Memory:
                    sortedList = AssignmentFilterObject.Memory;
                    isListSet = IsMemoryFilterSet;
                    break;
                default:
                    isValidRange = false;
                    break;
            }

            if (isValidRange)
            {
                // The list holds plain numbers only after TransformFilterValues; range text would
                // throw in Convert.ToInt32.
                if (sortedList.Count > 0)
                {
                    ArrayList usedAdresses = new ArrayList();
                    foreach (string value in sortedList.Values)
                    {
                        int beginValue = Convert.ToInt32(value);
                        if (beginValue >= 0)
                        {
                            OperandWidth type = GetAccessType(rawDataListInstance);
                            // A width for which XRefUtilities returns -1 is treated as a single
                            // byte.
                            int byteSize = XRefUtilities.GetByteSize(type);
                            byteSize = byteSize == -1 ? 1 : byteSize;
                            // A negative address is never turned into a row and stays in the list.
                            if (CreateNonAssignedFilterStructures(rawDataListInstance, finishedList, beginValue, rawDataList, rawIdx, byteSize))
                            {
                                usedAdresses.Add(beginValue);
                            }
                        }
                    }

                    // Removed after the loop, because the SortedList cannot change while its
                    // Values are enumerated.
                    foreach (var usedAddress in usedAdresses)
                    {
                        sortedList.Remove((int)usedAddress);
                    }

                    return true;
                }
                else if (isListSet)
                {
                    // Every address was consumed by earlier entries, but the range's filter is
                    // still in force.
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// One-byte form: a row from the entry when it starts on the filter address, otherwise an
        /// empty row.
        /// </summary>
        private bool CreateNonAssignedFilterByteStructure(IQMStructure rawDataListInstance, List<IQMStructure> finishedList, int beginFilterValue, List<IQMStructure> rawDataList, int rawIdx)
        {
            if (rawDataListInstance.TargetByteNr == beginFilterValue)
            {
                AddIQMObjectToFilter(rawDataListInstance, rawDataListInstance.TargetByteNr, finishedList, rawDataList, rawIdx);
                return true;
            }

            return CreateNewDummyFilterTag(beginFilterValue, finishedList, rawDataListInstance, rawIdx, rawDataList);
        }

        /// <summary>
        /// Two-byte form: a word at byte 6 yields a real row for filter address 6 or 7, and an
        /// empty row for any other address.
        /// </summary>
        private bool CreateNonAssignedFilterWordStructures(IQMStructure rawDataListInstance, List<IQMStructure> finishedList, int beginFilterValue, List<IQMStructure> rawDataList, int rawIdx)
        {
            int actualAddrss = rawDataListInstance.TargetByteNr;

            if (rawDataListInstance.TargetByteNr == beginFilterValue)
            {
                AddIQMObjectToFilter(rawDataListInstance, rawDataListInstance.TargetByteNr, finishedList, rawDataList, rawIdx);
            }
            else if (actualAddrss + 1 == beginFilterValue)
            {
                AddIQMObjectToFilter(rawDataListInstance, beginFilterValue, finishedList, rawDataList, rawIdx);
            }
            else
            {
                return CreateNewDummyFilterTag(beginFilterValue, finishedList, rawDataListInstance, rawIdx, rawDataList);
            }

            return true;
        }

        /// <summary>
        /// Four-byte form: the entry's start byte and the three bytes after it yield real rows, and
        /// any other address an empty row.
        /// </summary>
        private bool CreateNonAssignedFilterDoubleStructures(IQMStructure rawDataListInstance, List<IQMStructure> finishedList, int beginFilterValue, List<IQMStructure> rawDataList, int rawIdx)
        {
            int actualAddrss = rawDataListInstance.TargetByteNr;

            if (rawDataListInstance.TargetByteNr == beginFilterValue)
            {
                AddIQMObjectToFilter(rawDataListInstance, rawDataListInstance.TargetByteNr, finishedList, rawDataList, rawIdx);
            }
            else if (actualAddrss + 3 == beginFilterValue || actualAddrss + 2 == beginFilterValue || actualAddrss + 1 == beginFilterValue)
            {
                AddIQMObjectToFilter(rawDataListInstance, beginFilterValue, finishedList, rawDataList, rawIdx);
            }
            else
            {
                return CreateNewDummyFilterTag(beginFilterValue, finishedList, rawDataListInstance, rawIdx, rawDataList);
            }

            return true;
        }

        /// <summary>
        /// General form for any byte span. The first byte in the entry's span that equals the
        /// filter address yields a row taken from the entry.
        /// </summary>
        private bool CreateNonAssignedFilterStructures(IQMStructure rawDataListInstance, List<IQMStructure> finishedList, int beginFilterValue, List<IQMStructure> rawDataList, int rawIdx, int byteSize)
        {
            int actualAddrss = rawDataListInstance.TargetByteNr;

            // For an entry at byte 4 with byteSize 2, filter address 5 matches at i = 1; filter
            // address 6 falls through to an empty row.
            for (int i = 0; i < byteSize; i++)
            {
                if (actualAddrss + i == beginFilterValue)
                {
                    AddIQMObjectToFilter(rawDataListInstance, beginFilterValue, finishedList, rawDataList, rawIdx);
                    return true;
                }
            }

            // The address lies outside this entry's span, so it gets an empty row, filled only by
            // overlapping neighbours.
            return CreateNewDummyFilterTag(beginFilterValue, finishedList, rawDataListInstance, rawIdx, rawDataList);
        }
    }
}
