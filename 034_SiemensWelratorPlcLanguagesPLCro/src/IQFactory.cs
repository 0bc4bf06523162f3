/*
 * Builds and tracks the grid collections of IQ rows for each view policy, computes display states
 * for a row's bit, byte, word and double cells, and routes cell selection to the matching view.
 * GetRootItems must run first: it records, per policy, the collection it creates and the frame's
 * control, and SetCurrentCell later searches these two maps. GetBitState turns one bit's entries
 * in a target bit mask into a numeric state. SetOperandStates writes such states into a row's
 * SelectedCellStates and fires a cell-changed event for each slot it writes, and
 * ResetAttributeStates zeroes them all again.
 */
using Siemens.Automation.DomainServices;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.PlcLanguages.PLCrossRef
{
    internal class IQFactory : FactoryBase
    {
        /// <summary>
        /// Holds the collection from the latest GetRootItems call with a non-null context; Lookup
        /// and later calls with a null context use it, so it stays null until such a call has run.
        /// </summary>
        private IQCollection IQCollection { get; set; }
        /// <summary>
        /// Each call with a context builds a new collection, so the stored collection for the
        /// policy is replaced every time. The view control is stored only the first time a policy
        /// is seen, and only when the context is a FrameInformation.
        /// </summary>
        public override IDomainGridObjectCollection GetRootItems(object context, string policy, IDomainGridObjectCollectionContext collContext)
        {
            if (context != null)
            {
                // A context of another type leaves FrameInformation null; the collection is still
                // built and stored, but no view is registered for the policy.
                FrameInformation = context as FrameInformation;

                IQCollection = new IQCollection(policy, FrameInformation, this);
                if (!m_ViewPolicyPair.ContainsKey(policy) && FrameInformation != null)
                    m_ViewPolicyPair.Add(policy, FrameInformation.Control);
                if (!m_CollectionPolicyPair.ContainsKey(policy))
                    m_CollectionPolicyPair.Add(policy, IQCollection);
                else
                {
                    // The entry is removed and re-added so the map holds the collection just built
                    // rather than an older one for the same policy.
                    m_CollectionPolicyPair.Remove(policy);
                    m_CollectionPolicyPair.Add(policy, IQCollection);
                }

            }
            // With a null context nothing is rebuilt, and the collection from the previous call is
            // returned, or null if there was none.
            return IQCollection;
        }

        #region RowUpdate
        internal void ResetAttributeStates(IIQMObject iqmObj)
        {
            // A fresh array holds one zero state per column name, which discards every state
            // SetOperandStates wrote; SetOperandStates writes up to index 14, so the column list
            // must have at least 15 names.
            iqmObj.SelectedCellStates = new long[AssignmentConstants.IQMColumnNames.Length];

            // An event is fired for every column, not only for the ones that held a state, so each
            // cell redraws from the zeroed array.
            foreach (string column in AssignmentConstants.IQMColumnNames)
            {
                iqmObj.FireCellChangedEvent(column);
            }
        }

        /// <summary>
        /// Plane 0 of TargetBitMask is checked before plane 1, and an entry matches when it equals
        /// the bit index itself, so for bit 0 a zero entry matches. Example: a hardware object that
        /// does not overlap, with both planes matching bit 3, returns 502; if only plane 1 matches,
        /// it returns 500. When neither plane matches, the result is 0.
        /// </summary>
        internal static int GetBitState(int bit, IIQMStructure iqmStruct)
        {
            if (iqmStruct.IsAHwObject && iqmStruct.TargetBitMask[0, 0, bit] == bit && false == iqmStruct.IsOverLapping)
            {
                // Within each plane-0 branch, a plane-1 match as well raises the result by one, so
                // 502, 505 and 508 mark bits set in both planes.
                if (iqmStruct.TargetBitMask[1, 0, bit] == bit)
                    return 502;
                else
                    return 501;
            }
            else if (iqmStruct.IsAHwObject && iqmStruct.TargetBitMask[0, 0, bit] == bit && iqmStruct.IsOverLapping)
            {
                if (iqmStruct.TargetBitMask[1, 0, bit] == bit)
                    return 505;
                else
                    return 504;
            }
            else if (!iqmStruct.IsAHwObject && iqmStruct.TargetBitMask[0, 0, bit] == bit)
            {
                if (iqmStruct.TargetBitMask[1, 0, bit] == bit)
                    return 508;
                else
                    return 507;
            }
            else if (iqmStruct.IsAHwObject && iqmStruct.TargetBitMask[1, 0, bit] == bit && false == iqmStruct.IsOverLapping)
            {
                return 500;
            }
            else if (iqmStruct.IsAHwObject && iqmStruct.TargetBitMask[1, 0, bit] == bit && iqmStruct.IsOverLapping)
            {
                return 503;
            }
            else if (!iqmStruct.IsAHwObject && iqmStruct.TargetBitMask[1, 0, bit] == bit)
            {
                return 506;
            }

            return 0;
        }
        /// <summary>
        /// bitStates needs at least eight rows, and only its column 0 is read. The width loops read
        /// each row of TargetWidthMask as a pair: column 1 is a width code, 2, 3 or 4, and column 0
        /// is an offset.
        /// </summary>
        internal static void SetOperandStates(IIQMObject iqmObj, int[,] bitStates, int byteState)
        {
            for (int bit = 0; bit <= 7; bit++)
            {
                // A zero bit state leaves the cell's previous value and fires no event.
                if (bitStates[bit, 0] != 0)
                {
                    iqmObj.SelectedCellStates[bit] = bitStates[bit, 0];
                    iqmObj.FireCellChangedEvent("Bit" + bit.ToString());
                }
            }

            // Length / 2 gives the row count because the mask has two columns. Each row with code
            // 2 writes byteState to slot 8, and later rows overwrite earlier ones.
            for (int row = 0; row < iqmObj.IQMStructure.TargetWidthMask.Length / 2; row++)
            {
                if (iqmObj.IQMStructure.TargetWidthMask[row, 1] == 2)
                {
                    iqmObj.SelectedCellStates[8] = byteState;
                    iqmObj.FireCellChangedEvent("ByteAccess");
                }
            }

            for (int row = 0; row < iqmObj.IQMStructure.TargetWidthMask.Length / 2; row++)
            {
                if (iqmObj.IQMStructure.TargetWidthMask[row, 1] == 3)
                {
                    // An even offset selects slot 9 and an odd offset slot 10. The value is 52
                    // when TargetByteNr has the same parity as the offset and 53 otherwise, so
                    // offset 4 with byte 6 gives 52 in slot 9.
                    if (iqmObj.IQMStructure.TargetWidthMask[row, 0] % 2 == 0)
                    {
                        if (iqmObj.IQMStructure.TargetByteNr % 2 == 0)
                        {
                            iqmObj.SelectedCellStates[9] = 52;
                            iqmObj.FireCellChangedEvent("WordAccess1");
                        }
                        else
                        {
                            iqmObj.SelectedCellStates[9] = 53;
                            iqmObj.FireCellChangedEvent("WordAccess1");
                        }
                    }
                    else
                    {
                        if (iqmObj.IQMStructure.TargetByteNr % 2 == 1)
                        {
                            iqmObj.SelectedCellStates[10] = 52;
                            iqmObj.FireCellChangedEvent("WordAccess2");
                        }
                        else
                        {
                            iqmObj.SelectedCellStates[10] = 53;
                            iqmObj.FireCellChangedEvent("WordAccess2");
                        }
                    }
                }
            }

            for (int row = 0; row < iqmObj.IQMStructure.TargetWidthMask.Length / 2; row++)
            {
                // The slot is 11 plus the offset mod 4. With d equal to TargetByteNr minus the
                // offset, mod 4, the value is 54 for d = 0, 56 for d = 3 and 55 for d = 1 or 2.
                // Example: offset 1 with byte 0 gives d = 3, so slot 12 gets 56.
                if (iqmObj.IQMStructure.TargetWidthMask[row, 1] == 4)
                {
                    if (iqmObj.IQMStructure.TargetWidthMask[row, 0] % 4 == 0)
                    {
                        if (iqmObj.IQMStructure.TargetByteNr % 4 == 0)
                        {
                            iqmObj.SelectedCellStates[11] = 54;
                            iqmObj.FireCellChangedEvent("DoubleAccess1");
                        }
                        else if (iqmObj.IQMStructure.TargetByteNr % 4 == 1)
                        {
                            iqmObj.SelectedCellStates[11] = 55;
                            iqmObj.FireCellChangedEvent("DoubleAccess1");
                        }
                        else if (iqmObj.IQMStructure.TargetByteNr % 4 == 2)
                        {
                            iqmObj.SelectedCellStates[11] = 55;
                            iqmObj.FireCellChangedEvent("DoubleAccess1");
                        }
                        else
                        {
                            iqmObj.SelectedCellStates[11] = 56;
                            iqmObj.FireCellChangedEvent("DoubleAccess1");
                        }
                    }
                    else if (iqmObj.IQMStructure.TargetWidthMask[row, 0] % 4 == 1)
                    {
                        if (iqmObj.IQMStructure.TargetByteNr % 4 == 0)
                        {
                            iqmObj.SelectedCellStates[12] = 56;
                            iqmObj.FireCellChangedEvent("DoubleAccess2");
                        }
                        else if (iqmObj.IQMStructure.TargetByteNr % 4 == 1)
                        {
                            iqmObj.SelectedCellStates[12] = 54;
                            iqmObj.FireCellChangedEvent("DoubleAccess2");
                        }
                        else if (iqmObj.IQMStructure.TargetByteNr % 4 == 2)
                        {
                            iqmObj.SelectedCellStates[12] = 55;
                            iqmObj.FireCellChangedEvent("DoubleAccess2");
                        }
                        else
                        {
                            iqmObj.SelectedCellStates[12] = 55;
                            iqmObj.FireCellChangedEvent("DoubleAccess2");
                        }
                    }
                    else if (iqmObj.IQMStructure.TargetWidthMask[row, 0] % 4 == 2)
                    {
                        if (iqmObj.IQMStructure.TargetByteNr % 4 == 0)
                        {
                            iqmObj.SelectedCellStates[13] = 55;
                            iqmObj.FireCellChangedEvent("DoubleAccess3");
                        }
                        else if (iqmObj.IQMStructure.TargetByteNr % 4 == 1)
                        {
                            iqmObj.SelectedCellStates[13] = 56;
                            iqmObj.FireCellChangedEvent("DoubleAccess3");
                        }
                        else if (iqmObj.IQMStructure.TargetByteNr % 4 == 2)
                        {
                            iqmObj.SelectedCellStates[13] = 54;
                            iqmObj.FireCellChangedEvent("DoubleAccess3");
                        }
                        else
                        {
                            iqmObj.SelectedCellStates[13] = 55;
                            iqmObj.FireCellChangedEvent("DoubleAccess3");
                        }
                    }
                    else
                    {
                        if (iqmObj.IQMStructure.TargetByteNr % 4 == 0)
                        {
                            iqmObj.SelectedCellStates[14] = 55;
                            iqmObj.FireCellChangedEvent("DoubleAccess4");
                        }
                        else if (iqmObj.IQMStructure.TargetByteNr % 4 == 1)
                        {
                            iqmObj.SelectedCellStates[14] = 55;
                            iqmObj.FireCellChangedEvent("DoubleAccess4");
                        }
                        else if (iqmObj.IQMStructure.TargetByteNr % 4 == 2)
                        {
                            iqmObj.SelectedCellStates[14] = 56;
                            iqmObj.FireCellChangedEvent("DoubleAccess4");
                        }
                        else
                        {
                            iqmObj.SelectedCellStates[14] = 54;
                            iqmObj.FireCellChangedEvent("DoubleAccess4");
                        }
                    }
                }
            }
        }
        #endregion

        #region TreeView Activity
        /// <summary>
        /// Only context is passed on and id is not used; this needs GetRootItems to have built
        /// IQCollection first.
        /// </summary>
        public override IDomainGridObject Lookup(object context, object id)
        {
            return IQCollection.Lookup(context);
        }

        /// <summary>
        /// The row's ViewPolicy must match a key in the view map and have a collection in the
        /// collection map. The stored view must be an XRefAssignmentControl with a
        /// SelectionProvider; otherwise the call does nothing and reports nothing.
        /// </summary>
        public override void SetCurrentCell(string colId, object rowId, object curRowDomainGridObject)
        {
            if (curRowDomainGridObject != null)
            {

                IQMObject curIQObject = curRowDomainGridObject as IQMObject;
                if (curIQObject != null)
                {
                    foreach (DictionaryEntry viewPolicy in m_ViewPolicyPair)
                    {
                        if (viewPolicy.Key.ToString() == curIQObject.ViewPolicy)
                        {
                            if (m_CollectionPolicyPair.ContainsKey(curIQObject.ViewPolicy))
                            {

                                IDomainGridObjectCollection collIQ = m_CollectionPolicyPair[curIQObject.ViewPolicy] as IDomainGridObjectCollection;
                                if (viewPolicy.Value != null && collIQ != null)
                                {
                                    XRefAssignmentControl view = viewPolicy.Value as XRefAssignmentControl;
                                    if (view != null && view.SelectionProvider != null)
                                    {
                                        // The first matching view handles the call with the IQ
                                        // grid type, and the early return stops the search after
                                        // that.
                                        view.SelectionProvider.SetCurrentCell(colId, rowId, curIQObject, AssignmentConstants.GridType.IQ, collIQ);
                                        return;
                                    }
                                }

                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Taking focus moves the current cell the same way a selection change does.
        /// </summary>
        public void SetGotFocus(string colId, object rowId, object curRowDomainGridObject)
        {
            SetCurrentCell(colId, rowId, curRowDomainGridObject);
        }
        #endregion

    }
}
