/*
 * Loads the transfer-module relation objects linked as children of a configuration object into
 * wrapper entries, appending one freshly created entry after every fill, and validates them for a
 * consistency check. CheckConsistency sorts the entries by target offset and gathers output
 * relations from sibling submodules into m_TargetContainer. It then runs a per-entry check, a
 * target-range overlap scan, a source-range overlap scan within this list and one against the
 * siblings, and reports each problem as a feedback message with an error return code. Sorting for
 * the grid and removal of entries whose module is gone are separate calls. Enumeration walks
 * m_TargetContainer, not Container.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.DomainModel;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Automation.UI.Controls.Grid;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.PNFunctions.TransferModule._Interfaces;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.TransferModule
{
    #region TransferModuleRelationWrapperContainer

    /// <summary>
    /// Container for all individual relations in a TransferModule configuration table
    /// </summary>
    internal class TransferModuleRelationWrapperContainer : IEnumerable<TransferModuleRelationWrapper>
    {
        #region Constants

        private const string s_TransferModuleRelationTypeName = "MDD_PC-CP-IE-TransferModuleRelation_1.0"; // CP transfermodul/ MB_Transfer_Communication modul
        /// <summary>
        /// Feedback message keys: the first is raised for overlapping target ranges, the second for
        /// overlapping source ranges within this list, and the third for overlaps with a sibling
        /// submodule's relations, which adds that module's name as a third parameter.
        /// </summary>
        private const string s_FbsOverlappingTransferModule = "MSG_OVERLAPPING_TRANSFER_MODULES";
        private const string s_FbsOverlappingBeginEnd = "MSG_OVERLAPPING_BEGIN_END";
        private const string s_FbsOverlappingBeginEndDifferentArea = "MSG_OVERLAPPING_BEGIN_END_DIFF_AREA";
        /// <summary>
        /// Set per entry by CheckConsistency: Inconsistent when the entry's own check fails, and
        /// InconsistentInContext when it passes but its target offset starts below the end of an
        /// earlier entry's range. This class never assigns Consistent itself.
        /// </summary>
        public enum DegreeOfRelationConsistency
        {
            Consistent,
            InconsistentInContext,
            Inconsistent
        }
        #endregion

        #region Fields

        /// <summary>
        /// The container for the TransferModuleRelations
        /// </summary>
        internal List<TransferModuleRelationWrapper> Container { get; }

        private readonly IConfigBase m_ConfigObject;
        /// <summary>
        /// Output relations with a live module gathered from sibling submodules; filled only during
        /// CheckConsistency and read by the cross-container overlap scan and by enumeration.
        /// </summary>
        private readonly List<TransferModuleRelationWrapper> m_TargetContainer = new List<TransferModuleRelationWrapper>();
        /// <summary>
        /// Last order passed to SortContainer; GridItemComparer reads it, so it has to be stored
        /// before the list is sorted.
        /// </summary>
        private ColumnSortOrder m_ColumnSortOrder;

        internal IConfigBase ConfigObject => m_ConfigObject;
        #endregion

        #region Constructors
        /// <summary>
        /// Constructor
        /// </summary>
        internal TransferModuleRelationWrapperContainer(IConfigBase configObject)
        {
            m_ConfigObject = configObject;
            Container = new List<TransferModuleRelationWrapper>();
            FillRelationContainer(false);
        }

        /// <summary>
        /// With getOrphanedEntries true, relations whose related module is not an ICoreObject are
        /// kept as well; the one-argument constructor drops them.
        /// </summary>
        internal TransferModuleRelationWrapperContainer(IConfigBase configObject, bool getOrphanedEntries)
        {
            m_ConfigObject = configObject;
            Container = new List<TransferModuleRelationWrapper>();
            FillRelationContainer(getOrphanedEntries);
        }

        /// <summary>
        /// Fills the relation container with referenced transfermodules and relations.
        /// </summary>
        private void FillRelationContainer(bool getOrphanedEntries)
        {
            var dlcVersion = new DlcVersion(-1, -1, -1, -1);
            // The type info for the relation type filters the child links, so only links of that
            // type become entries.
            IConfigObjectTypeInfo objTypeInfo = m_ConfigObject.HwcnBasicsFacade.HwcnMetaService.GetConfigObjectTypeInfo(s_TransferModuleRelationTypeName, dlcVersion);

            foreach (IConfigBase modObj in ((IConfigObject)((IConfigObject)m_ConfigObject).ConfigObject).LinkAccess.GetLinkedObjects((int)DeviceItemData.Children, objTypeInfo))
            {
                var relation = new TransferModuleRelationWrapper(modObj, this);
                // An entry is kept when its module resolves to an ICoreObject or it is a dummy,
                // and kept regardless when orphaned entries are requested.
                if (relation.RelatedModule is ICoreObject || relation.IsDummy || getOrphanedEntries)
                {
                    Container.Add(relation);
                }
            }
            // Appended after every fill regardless of how many links were found, so Container
            // holds at least one entry right after filling.
            TransferModuleRelationWrapper newRelation = TransferModuleRelationWrapper.CreateNewTransferModule(this, true);
            Container.Add(newRelation);
        }

        /// <summary>
        /// Fetch other relations for consistency check
        /// </summary>
        /// <param name="configObj"></param>
        private void FetchTargetRelationContainer(IConfigObject configObj)
        {
            DlcVersion dlcVersion = new DlcVersion(-1, -1, -1, -1);
            IConfigObjectTypeInfo objTypeInfo = configObj.ConfigObject.HwcnBasicsFacade.HwcnMetaService.GetConfigObjectTypeInfo(s_TransferModuleRelationTypeName, dlcVersion);

            // Stricter than FillRelationContainer: only output relations whose module is an
            // ICoreObject are collected, and they accumulate across calls until CheckConsistency
            // clears the list.
            foreach (IConfigBase modObj in configObj.LinkAccess.GetLinkedObjects((int)DeviceItemData.Children, objTypeInfo))
            {
                var relation = new TransferModuleRelationWrapper(modObj, this);
                if (relation.RelatedModule is ICoreObject && relation.IOType == IoType.Output)
                {
                    m_TargetContainer.Add(relation);
                }
            }
            return;
        }

        /// <summary>
        /// Checks if there are overlaps and invalid entries 
        /// </summary>
        internal bool CheckConsistency(ICheckConsistencyMethodData data)
        {
            var consistent = true;
            // The target-range scan below assumes ascending starts, so this sort must come first;
            // dummies go last. It also decides where the Input breaks in the source scans stop. It
            // reorders Container itself, so the grid order changes too.
            Container.Sort(CompareTransferModuleRelations);

            // With one entry or none, the sibling list is neither cleared nor refilled and keeps
            // whatever an earlier check left in it.
            if (Container.Count > 1)
            {
                // Siblings are the virtual submodules under the grandparent of the checked object;
                // the checked object itself is removed so its own relations are not compared
                // against themselves.
                List<IConfigObject> relatedModObjects =
                    NavigationUtilities.GetVirtualSubmodules((IConfigObject)((IConfigObject)((IConfigObject)((IMethodData)data).ConfigObject).LinkAccess.ParentObject).LinkAccess.ParentObject);

                relatedModObjects.Remove((IConfigObject)((IMethodData)data).ConfigObject);
                m_TargetContainer.Clear();
                foreach (IConfigObject obj in relatedModObjects)
                {
                    // m_TargetContainer is cleared above, so repeated checks on the same
                    // instance compare only the current sibling relations.
                    FetchTargetRelationContainer(obj);
                }
            }

            // maxOffset is the furthest end (TargetOffset + Length) seen so far. Example: A at 0
            // with length 16 sets it to 16. B at 8 then fails 8 >= 16, is marked
            // InconsistentInContext, and the message shows the previous start 0 as "0.0" and its
            // own 8 as "1.0" (offset/8 as byte, offset%8 as bit).
            ushort maxOffset = 0;
            for (int i = 0; i < Container.Count; i++)
            {
                // Dummy entries are skipped entirely and never affect the result or maxOffset.
                if (!Container[i].IsDummy)
                {
                    bool relationsConsistent = Container[i].CheckConsistency(data);
                    bool inTransferModuleConsistent = true;
                    if (relationsConsistent)
                    {
                        inTransferModuleConsistent &= Container[i].TargetOffset >= maxOffset;
                        if (!inTransferModuleConsistent)
                        {
                            Container[i].DegreeOfConsistency = DegreeOfRelationConsistency.InconsistentInContext;
                            var paramList = new object[2];
                            // The first parameter is the preceding entry's start, which need not
                            // be the entry whose end set maxOffset; for the first entry it is 0.
                            paramList[0] = ((i >= 1) ? (ushort)(Container[i - 1].TargetOffset) : (ushort)0);
                            paramList[0] =
                                (((ushort)paramList[0])/8).ToString() + "." + (((ushort)paramList[0])%8).ToString();
                            paramList[1] = (Container[i].TargetOffset/8).ToString() + "." +
                                           (Container[i].TargetOffset%8).ToString();
                            TransferModuleHelperFunctions.SetFeedbackMessage(data, s_FbsOverlappingTransferModule, paramList);
                            data.SetReturnCode(((IMethodData)data).ConfigObject, ActionReturnCode.Error);
                        }
                        // Only entries that passed their own check extend maxOffset. The sum is
                        // cast to UInt16, so in an unchecked context a total above 65535 wraps to
                        // a small value.
                        maxOffset = Math.Max(maxOffset, (UInt16)(Container[i].TargetOffset + Container[i].Length));
                    }
                    else
                    {
                        Container[i].DegreeOfConsistency = DegreeOfRelationConsistency.Inconsistent;
                    }
                    consistent &= (relationsConsistent & inTransferModuleConsistent);
                }
            }
            // Both overlap scans run even when earlier steps failed, so every message is reported
            // in one pass; the second scan relies on m_TargetContainer having been filled above.
            if (!CompareTransferModuleRelationsWithinSameContainer(data))
                consistent = false;
            if (!CompareTransferModuleRelationsWithOtherContainers(data))
                consistent = false;
            return consistent;
        }

        internal int GetTransferModuleUpdateTimeLowerBoundary()
        {
            return 0; //none UpdateTimes existing here
        }

        /// <summary>
        /// Removes all maintained links to deleted objects from the container
        /// </summary>
        internal void CleanUpRelations()
        {
            // Entries are collected first and removed afterwards, because removing from a List
            // while enumerating it with foreach throws InvalidOperationException.
            IList<TransferModuleRelationWrapper> removedRelations = new List<TransferModuleRelationWrapper>();
            foreach (TransferModuleRelationWrapper relation in Container)
            {
                // An entry whose module is gone has its backing data object deleted only if one
                // exists; either way it leaves the list.
                if (relation.RelatedModule == null)
                {
                    if (relation.TransferModuleRelation != null)
                    {
                        relation.DeleteDataObject();
                    }
                    removedRelations.Add(relation);
                }
            }
            foreach (TransferModuleRelationWrapper relation in removedRelations)
            {
                Container.Remove(relation);
            }
        }

        internal void RefreshRelations()
        {
            // FillRelationContainer only appends, so without the Clear every refresh would
            // duplicate entries and add another trailing new entry.
            Container.Clear();
            FillRelationContainer(false);
        }

        #region Sorting and Filtering
        internal void SortContainer(ColumnSortOrder sortOrder)
        {
            m_ColumnSortOrder = sortOrder;
            // NoneOrOriginal restores link order by rebuilding the list from the configuration,
            // which also drops orphaned entries.
            if (sortOrder.Equals(ColumnSortOrder.NoneOrOriginal))
            {
                // display original unsorted list
                RefreshRelations();
                return;
            }

            // List.Sort is not stable, so entries with equal target offsets may swap places
            // between sorts.
            Container.Sort(GridItemComparer);
        }


        private int GridItemComparer(ITransferModuleRelationWrapper aItem, ITransferModuleRelationWrapper bItem)
        {
            // The same reference, including both null, compares equal, and null sorts before any
            // item.
            if (aItem == bItem)
            {
                return 0;
            }
            if (aItem == null)
            {
                return -1;
            }
            if (bItem == null)
            {
                return 1;
            }
            // Any order other than Ascending reverses the comparison; for example, offsets 8 and
            // 16 give -1 when ascending and 1 otherwise.
            return aItem.TargetOffset.CompareTo(bItem.TargetOffset) * (m_ColumnSortOrder == ColumnSortOrder.Ascending ? 1 : -1);
        }
        #endregion

        #region Check And Create Relations
        private bool CompareTransferModuleRelationsWithinSameContainer(ICheckConsistencyMethodData data)
        {
            bool result = true;

            // Each pair is compared once (nextIndex > currentIndex), so the outer loop stops one
            // short of the end. The scan ends at the first entry whose transfer module reports
            // Input, so later entries in the sorted list never act as the first of a pair.
            for (int currentIndex = 0; currentIndex < Container.Count - 1; currentIndex++)
            {
                if (Container[currentIndex].GetTransferModuleIoType() == (int)IoType.Input)
                    break;

                for (int nextIndex = currentIndex + 1; nextIndex < Container.Count; nextIndex++)
                {
                    // Only output entries sharing the same related module are compared. The
                    // as-casts turn non-ICoreObject modules into null, so two such entries count
                    // as sharing a module.
                    if (Container[currentIndex].IOType == IoType.Output &&
                        Container[currentIndex].RelatedModule as ICoreObject == Container[nextIndex].RelatedModule as ICoreObject)
                    {
                        // Source ranges are inclusive, [SourceOffset, SourceOffset + Length - 1],
                        // and this branch fires when the later entry's start or end falls inside
                        // the current range. For example, current 0 with length 8 covers 0..7 and
                        // next 4 with length 8 covers 4..11, so 4 lies inside.
                        if (Container[nextIndex].SourceOffset >= Container[currentIndex].SourceOffset &&
                            Container[nextIndex].SourceOffset <= Container[currentIndex].SourceOffset + Container[currentIndex].Length - 1 ||
                            Container[nextIndex].SourceOffset + Container[nextIndex].Length - 1 >= Container[currentIndex].SourceOffset &&
                            Container[nextIndex].SourceOffset + Container[nextIndex].Length - 1 <= Container[currentIndex].SourceOffset + Container[currentIndex].Length - 1)
                        {
                            var paramList = new object[2];
                            paramList[0] = (Container[currentIndex].TargetOffset / 8).ToString() + "." +
                                           (Container[currentIndex].TargetOffset % 8).ToString();
                            paramList[1] = (Container[nextIndex].TargetOffset / 8).ToString() + "." +
                                           (Container[nextIndex].TargetOffset % 8).ToString();
                            TransferModuleHelperFunctions.SetFeedbackMessage(data, s_FbsOverlappingBeginEnd, paramList);
                            data.SetReturnCode(((IMethodData)data).ConfigObject, ActionReturnCode.Error);
                            result = false;
                        }
                        else if (Container[currentIndex].SourceOffset >= Container[nextIndex].SourceOffset &&
                            Container[currentIndex].SourceOffset <= Container[nextIndex].SourceOffset + Container[nextIndex].Length - 1 ||
                            Container[currentIndex].SourceOffset + Container[currentIndex].Length - 1 >= Container[nextIndex].SourceOffset &&
                            Container[currentIndex].SourceOffset + Container[currentIndex].Length - 1 <= Container[nextIndex].SourceOffset + Container[nextIndex].Length - 1)
                        {
                            // Reached when neither end of the later entry lies in the current
                            // range but the current one lies inside it, e.g. current 4..7 within
                            // next 0..15; the same message is reported.
                            var paramList = new object[2];
                            paramList[0] = (Container[currentIndex].TargetOffset / 8).ToString() + "." +
                                           (Container[currentIndex].TargetOffset % 8).ToString();
                            paramList[1] = (Container[nextIndex].TargetOffset / 8).ToString() + "." +
                                           (Container[nextIndex].TargetOffset % 8).ToString();
                            TransferModuleHelperFunctions.SetFeedbackMessage(data, s_FbsOverlappingBeginEnd, paramList);
                            data.SetReturnCode(((IMethodData)data).ConfigObject, ActionReturnCode.Error);
                            result = false;
                        }
                    }
                }
            }

            return result;
        }

        private bool CompareTransferModuleRelationsWithOtherContainers(ICheckConsistencyMethodData data)
        {
            bool result = true;
            // Unlike the in-list scan, every entry is paired with every gathered sibling relation;
            // both loops stop at their first Input-type entry.
            for (int currentIndex = 0; currentIndex < Container.Count; currentIndex++)
            {
                if (Container[currentIndex].GetTransferModuleIoType() == (int)IoType.Input)
                    break;

                for (int nextIndex = 0; nextIndex < m_TargetContainer.Count; nextIndex++)
                {
                    if (m_TargetContainer[nextIndex].GetTransferModuleIoType() == (int)IoType.Input)
                        break;

                    if (Container[currentIndex].IOType == IoType.Output &&
                        Container[currentIndex].RelatedModule as ICoreObject == m_TargetContainer[nextIndex].RelatedModule as ICoreObject)
                    {
                        if (Container[currentIndex].SourceOffset >= m_TargetContainer[nextIndex].SourceOffset &&
                            Container[currentIndex].SourceOffset <= m_TargetContainer[nextIndex].SourceOffset + m_TargetContainer[nextIndex].Length - 1 ||
                            Container[currentIndex].SourceOffset + Container[currentIndex].Length - 1 >= m_TargetContainer[nextIndex].SourceOffset &&
                            Container[currentIndex].SourceOffset + Container[currentIndex].Length - 1 <= m_TargetContainer[nextIndex].SourceOffset + m_TargetContainer[nextIndex].Length - 1)
                        {
                            var paramList = new object[3];
                            paramList[0] = (Container[currentIndex].TargetOffset / 8).ToString() + "." +
                                           (Container[currentIndex].TargetOffset % 8).ToString();
                            paramList[1] = (m_TargetContainer[nextIndex].TargetOffset / 8).ToString() + "." +
                                           (m_TargetContainer[nextIndex].TargetOffset % 8).ToString();
                            // The sibling transfer module's Name attribute becomes the third
                            // parameter, with string.Empty passed as the default.
                            paramList[2] = ((IConfigObject)(m_TargetContainer[nextIndex].TransferModule)).AttributeAccess.GetAnyAttribute<string>(
                                "Name", new AttributeAccessCode(), string.Empty);
                            TransferModuleHelperFunctions.SetFeedbackMessage(data, s_FbsOverlappingBeginEndDifferentArea, paramList);
                            data.SetReturnCode(((IMethodData)data).ConfigObject, ActionReturnCode.Error);
                            result = false;
                        }
                        else if (m_TargetContainer[nextIndex].SourceOffset >= Container[currentIndex].SourceOffset && 
                            m_TargetContainer[nextIndex].SourceOffset <= Container[currentIndex].SourceOffset + Container[currentIndex].Length - 1 ||
                            m_TargetContainer[nextIndex].SourceOffset + m_TargetContainer[nextIndex].Length + -1 >= Container[currentIndex].SourceOffset && 
                            m_TargetContainer[nextIndex].SourceOffset + m_TargetContainer[nextIndex].Length + -1 <= Container[currentIndex].SourceOffset + Container[currentIndex].Length - 1)
                        {
                            // Covers a current range lying inside the sibling's range when neither
                            // sibling end falls inside the current one.
                            var paramList = new object[3];
                            paramList[0] = (Container[currentIndex].TargetOffset / 8).ToString() + "." +
                                           (Container[currentIndex].TargetOffset % 8).ToString();
                            paramList[1] = (m_TargetContainer[nextIndex].TargetOffset / 8).ToString() + "." +
                                           (m_TargetContainer[nextIndex].TargetOffset % 8).ToString();
                            paramList[2] = ((IConfigObject)(m_TargetContainer[nextIndex].TransferModule)).AttributeAccess.GetAnyAttribute<string>(
                                "Name", new AttributeAccessCode(), string.Empty);
                            TransferModuleHelperFunctions.SetFeedbackMessage(data, s_FbsOverlappingBeginEndDifferentArea, paramList);
                            data.SetReturnCode(((IMethodData)data).ConfigObject, ActionReturnCode.Error);
                            result = false;
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Compares two relations regarding the relations's target offsets
        /// </summary>
        /// <param name="relation1"></param>
        /// <param name="relation2"></param>
        /// <returns></returns>
        private int CompareTransferModuleRelations(ITransferModuleRelationWrapper relation1, ITransferModuleRelationWrapper relation2)
        {
            // The null checks run in this order, so two nulls compare as -1. Dummies sort after
            // all others, and two dummies give 1. Otherwise the offset difference orders
            // ascending; for example, 16 against 8 gives 8, placing the 8 first.
            if (relation2 == null)
            {
                return -1;
            }
            if (relation1 == null)
            {
                return 1;
            }
            if (relation1.IsDummy)
            {
                return 1;
            }
            if (relation2.IsDummy)
            {
                return -1;
            }
            return relation1.TargetOffset - relation2.TargetOffset;
        }
        #endregion
        #endregion

        #region IEnumerable<TransferModuleRelationWrapper> Members

        /// <summary>
        /// Yields m_TargetContainer, so a freshly built container enumerates nothing until
        /// CheckConsistency has gathered sibling relations.
        /// </summary>
        public IEnumerator<TransferModuleRelationWrapper> GetEnumerator()
        {
            return m_TargetContainer.GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return m_TargetContainer.GetEnumerator();
        }

        #endregion
    }
    #endregion
}
