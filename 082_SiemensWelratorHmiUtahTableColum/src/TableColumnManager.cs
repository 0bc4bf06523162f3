/*
 * Manages HmiTableColumn objects below a parent. When copying, it refuses columns beyond a
 * per-parent limit, gives copies a sort index one past the highest, and can move a copy right
 * after a given column. When deleting, it renumbers the remaining siblings from 0. ObjectChanged
 * remembers the last changed column and property, and GetChangedPropertyString reports it. As a
 * text callback, it replaces an empty display name with the column name and limits its length by
 * the MaxLenOfDisplayName proxy property. DataLogIdFilter selects tags by the Id of their DataLog.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using Siemens.Welrator.Hmi.Utah.Common.Utils.Helpers;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Tag;
using Siemens.Welrator.Hmi.Utah.Text;

namespace Siemens.Welrator.Hmi.Utah.TableColumn
{
    /// <summary>
    /// GuidFilter that compares each object's DataLog.Id against its guid list.
    /// </summary>
    internal class DataLogIdFilter: GuidFilter
    {
        public DataLogIdFilter(Guid dataLogId)
            : base(dataLogId)
        {
        }

        public DataLogIdFilter(GuidList ids)
            : base(ids)
        {
        }

        public override object Clone()
        {
            // Builds a new filter from the current Guids.
            return new DataLogIdFilter(Guids);
        }

        protected override Guid GetGuid(IHmiObject hmiObject)
        {
            return (hmiObject as IHmiTag).DataLog.Id;
        }

        protected override string PropertyName
        {
            get { return "DataLog.Id"; }
        }
    }

    [UtahManager, UtahLocal]
    public class TableColumnManager : HmiObjectManager, ITableColumnManager, ITextObjectTextContentCallback, ITextObjectValidateTextCallback
    {
        /// <summary>
        /// Property name from the last ObjectChanged on a table column; cleared by copy, delete and
        /// rename and by changes to objects that are not columns.
        /// </summary>
        private string strChangeLog = string.Empty;
        /// <summary>
        /// Column whose property name is held in strChangeLog; GetChangedPropertyString matches
        /// against its Id.
        /// </summary>
        private IHmiTableColumn changedTableColumn = null;

        #region - constructors -

        public TableColumnManager()
            : base(typeof(HmiTableColumn))
        {
        }

        #endregion

        #region - public functions and properties -

        /// <summary>
        /// Returns the localised name of the last changed property only when tableColumn has the
        /// same Id as the last changed column; otherwise it returns an empty string.
        /// </summary>
        public string GetChangedPropertyString(IHmiTableColumn tableColumn)
        {
            string strChangedPropertyName = string.Empty;

            if (changedTableColumn != null && changedTableColumn.Id == tableColumn.Id)
            {
                strChangedPropertyName = ((HmiTableColumn)tableColumn).GetLocalizedPropertyName(strChangeLog);
            }
            return strChangedPropertyName;
        }
        #endregion

        #region - ITextObjectTextContentCallback Members -

        bool ITextObjectTextContentCallback.EmptyTextContent(IHmiObject textObject, string languageName, string valueToValidate, ref string newValue)
        {
            //the Displayname of HmiTableColumn should be not empty, if it is empty you will get Columnname as DisplayName
            IHmiTableColumn tableColumn = GetHmiObject(textObject.Parent.Id, true) as IHmiTableColumn;
            // Only the text object that is the column's display name is handled. For it, newValue
            // becomes the column name and the method returns false; any other text returns true
            // with newValue untouched.
            if (tableColumn != null && textObject.Handle == tableColumn.DisplayName)
            {
                newValue = tableColumn.Name;
                return false;
            }
            return true;
        }

        #endregion

        #region - ITextObjectValidateTextCallback Members -
        /// <summary>
        /// Accepts only non-blank text that is a column's display name and whose trimmed length is
        /// at most MaxLenOfDisplayName. Example: with a limit of 10, "  Pressure  " trims to 8
        /// characters and passes. Blank text, or text of any other object, is rejected.
        /// </summary>
        bool ITextObjectValidateTextCallback.ValidateTextChange(IHmiObject textObject, string languageName, string textToValidate)
        {
            if (!string.IsNullOrWhiteSpace(textToValidate))
            {
                HmiTableColumn hmiTableColumn = GetHmiObject(textObject.Parent.Id, true) as HmiTableColumn;
                if (hmiTableColumn != null && textObject.Handle == hmiTableColumn.DisplayName)
                {
                    int maxLenOfDisplayName = (int)hmiTableColumn.GetProxyProperty("MaxLenOfDisplayName");
                    return (textToValidate.Trim().Length <= maxLenOfDisplayName);
                }
            }
            return false;
        }

        /// <summary>
        /// Delegates to ValidateTextChange; no reason is ever supplied, even when one is requested.
        /// </summary>
        bool ITextObjectValidateTextCallback.IsValid(IHmiObject textObject, string languageName, string textToValidate, bool bReasonRequested, out MultiLanguageStringData invalidReason)
        {
            // not used
            invalidReason = null;
            return ((ITextObjectValidateTextCallback)this).ValidateTextChange(textObject, languageName, textToValidate);
        }

        /// <summary>
        /// Returns the display-name limit for a column's display name and 0 for any other text
        /// object.
        /// </summary>
        int ITextObjectValidateTextCallback.GetMaximumLength(IHmiObject textObject)
        {
            HmiTableColumn tableColumn = GetHmiObject(textObject.Parent.Id, true) as HmiTableColumn;
            if (tableColumn != null && textObject.Handle == tableColumn.DisplayName)
            {
                return (int)tableColumn.GetProxyProperty("MaxLenOfDisplayName");
            }
            return 0;
        }
        #endregion



        #region - public interface override -
        /// <summary>
        /// For a table column source, this enforces the per-parent limit and sets the copy's sort
        /// index. Example: with columns 0 to 4 and SortIndex 1 in initData, listIndex becomes 2.
        /// The copy is created with sortIndex 5 and then moved to 2, and the old columns 2 to 4
        /// become 3 to 5.
        /// </summary>
        public override IHmiObject CopyHmiObject(IHmiObject source, HmiObjectHandle parent, string name, CopyOptions options, IDictionary initData, Guid id,  ICopier copier)
        {
            int listIndex = -1;

            if (source != null && source.HmiType == typeof(HmiTableColumn))
            {
                MemberSelector m = ParentSelector.Create(parent, null);
                int objectCount = this.GetObjectCount(m);

                IHmiObject parentObject = parent.GetHmiBaseObject(ManagerHost);
                // The copy is refused with null when the parent exists, is not a ScreenModuleView,
                // already holds MaxNumOfObjects columns and the name is not "HmiObjectTemplate".
                if (parentObject != null && parentObject.SubType.Name != "ScreenModuleView" && objectCount >= MaxNumOfObjects(source) &&
                     name != "HmiObjectTemplate")
                {
                    return null;
                }

                CopyScenarios scenario = GetCopyScenario(source, copier);
                if (scenario == CopyScenarios.Copy || 
                    scenario == CopyScenarios.RecycleBin ||
                    scenario == CopyScenarios.ModuleView)
                {
                    if (initData == null ||
                        !initData.Contains("sortIndex"))
                    {
                        if (initData == null)
                        {
                            initData = new ListDictionary();
                        }
                        // The capitalised "SortIndex" entry names the column the copy should
                        // follow. With SortIndex equal to the last position (4 of 0 to 4),
                        // listIndex stays -1, and the copy simply lands at the end.
                        if (initData.Contains("SortIndex"))
                        {
                            int SortIndex = (int)initData["SortIndex"];
                            if( SortIndex < objectCount-1)
                            {
                                listIndex = SortIndex +1;  
                            }
                        }
                        // The lower-case "sortIndex" entry is what this method writes, and it
                        // skips this block when the caller already supplied it.
                        initData["sortIndex"] = this.SetIndex(parent);
                    }
                }
            }

            strChangeLog = string.Empty;

            var result = base.CopyHmiObject(source, parent, name, options, initData, id, copier);

            // The move runs only after the base copy has produced the column, and only when a
            // follow position was found.
            if (result != null &&
                listIndex >  -1)
            {
                HmiTableColumn column = result.BaseHmiObject as HmiTableColumn;
                if (column != null)
                {
                    ChangeSortIndex(column, listIndex);
                }
            }
           
            return result;
        }

        /// <summary>
        /// After the base removal, siblings are reloaded in ascending order and renumbered 0 to
        /// n-1, so gaps close; for example 0, 1, 3 becomes 0, 1, 2.
        /// </summary>
        public override void ObjectDeleted(IInternalHmiObject o, HmiObjectEventArgsCreator creator, bool sendManagerEvents)
        {
            base.ObjectDeleted(o, creator, sendManagerEvents);
            strChangeLog = string.Empty;

            MemberSelector m = ParentSelector.Create(o.Parent, "SortIndex ASC");
            IList list = DAHelper.LoadObjects(this, m, true);

            for (int i = 0; i < list.Count; i++)
            {
                HmiTableColumn column = ((IHmiObject)list[i]).BaseHmiObject as HmiTableColumn;
                column.SortIndex = i;
            }
        }

        public override void ObjectRenamed(IInternalHmiObject o, ObjectRenamedEventArgsCreator creator, bool sendManagerEvents)
        {
            base.ObjectRenamed(o, creator, sendManagerEvents);
            strChangeLog = string.Empty;
        }

        public override void ObjectChanged(AffectedCategories affectedCategory, IInternalHmiObject o, ObjectChangedEventArgsCreator creator, bool sendManagerEvents)
        {
            base.ObjectChanged(affectedCategory, o, creator, sendManagerEvents);

            if (o != null && creator != null)
            {
                IHmiObject hmiObject = o as IHmiObject;
                ObjectChangedEventArgs args = creator.EventArgs as ObjectChangedEventArgs;
                // Records the changed property name for table columns, or clears the record for
                // any other object type.
                BuildChangedPropertyString(hmiObject, args.PropertyName);
            }
        }
        #endregion

        #region - Overrides - from base class -
        protected override void InitializeDataAccess()
        {
            base.InitializeDataAccess();
        }

        protected override void LoadFromDatabaseFinished()
        {
            base.LoadFromDatabaseFinished();
        }
        #endregion

        #region - private functions and properties -
        /// <summary>
        /// Returns one past the highest SortIndex under parent, or 0 when there are no columns; for
        /// example, 0, 1, 2 gives 3.
        /// </summary>
        int SetIndex(HmiObjectHandle parent)
        {
            int index = 0;
            MemberSelector mSelector = ParentSelector.Create(parent, "SortIndex DESC");
            IList list = DAHelper.LoadObjects(this, mSelector, true);

            if (list != null && list.Count > 0)
            {
                index = ((list[0] as IHmiObject).BaseHmiObject as HmiTableColumn).SortIndex;
                index++;
            }
            return index;
        }

        /// <summary>
        /// Change SortIndex of Item
        /// </summary>
        /// <param name="tableColumn"></param>
        /// <param name="targetIndex"></param>
        /// <returns>new Index</returns>
        private int ChangeSortIndex(HmiTableColumn tableColumn, int targetIndex)
        {
            int sortIndex = 0;

            if (tableColumn != null)
            {
                var parent = tableColumn.Parent;

                sortIndex = tableColumn.SortIndex;

                if (targetIndex > -1 &&
                    targetIndex != sortIndex)
                {
                    // Parking the moved column at -1 keeps it out of the range the loops below
                    // shift, and places it last in the descending list.
                    tableColumn.SortIndex = -1;

                    MemberSelector m = ParentSelector.Create(parent, "SortIndex DESC");
                    IList list = DAHelper.LoadObjects(this, m, true);

                    if (list != null && list.Count > 0)
                    {
                        // The list includes the moved column, so the target is clamped to the last
                        // valid position.
                        if (targetIndex >= list.Count)
                        {
                            targetIndex = list.Count - 1;
                        }

                        // Moving earlier walks from the highest index down, raising every sibling
                        // in [target, old) by one. Example: moving 4 to 1 turns 1, 2, 3 into 2, 3,
                        // 4, and the column then takes 1.
                        if (targetIndex < sortIndex)
                        {
                            // 5 4 3 2 1
                            int i = 0;
                            IHmiObject hmiObject = (list[i] as IHmiObject).BaseHmiObject;
                            HmiTableColumn lc = hmiObject as HmiTableColumn;
                            int currentSortIndex = lc.SortIndex;
                            while (i < list.Count && currentSortIndex >= targetIndex)
                            {
                                if (currentSortIndex < sortIndex)
                                {
                                    lc.SortIndex = currentSortIndex + 1;
                                }
                                i++;
                                if (i < list.Count)
                                {
                                    hmiObject = (list[i] as IHmiObject).BaseHmiObject;
                                    lc = hmiObject as HmiTableColumn;
                                    currentSortIndex = lc.SortIndex;
                                }
                            }
                        }
                        else
                        {
                            // 1 2 3 4 5
                            int i = list.Count - 1;
                            // Moving later walks from the list end (lowest index) up, lowering
                            // every sibling in (old, target] by one. Example: moving 1 to 3 turns
                            // 2, 3 into 1, 2, and the column then takes 3.
                            IHmiObject hmiObject = (list[i] as IHmiObject).BaseHmiObject;
                            HmiTableColumn lc = hmiObject as HmiTableColumn;
                            int currentSortIndex = lc.SortIndex;

                            while (i >= 0 && currentSortIndex <= targetIndex)
                            {
                                if (currentSortIndex > sortIndex)
                                {
                                    lc.SortIndex = currentSortIndex - 1;
                                }
                                i--;
                                if (i >= 0)
                                {
                                    hmiObject = (list[i] as IHmiObject).BaseHmiObject;
                                    lc = hmiObject as HmiTableColumn;
                                    currentSortIndex = lc.SortIndex;
                                }
                            }
                        }

                        // set new SortIndex again
                        tableColumn.SortIndex = targetIndex;
                        sortIndex = tableColumn.SortIndex;
                    }
                }
            }

            // Returns the new index, the unchanged old index when no move was needed, or 0 for a
            // null column.
            return sortIndex;
        }

        int MaxNumOfObjects(IHmiObject hmiObject)
        {
            // 8 is used when hmiObject is null or not a table column; otherwise the column's own
            // MaxNumOfColumns applies.
            int iMaxNumOfObjects = 8;

            if (hmiObject != null)
            {
                IHmiTableColumn hmiTableColumn = hmiObject.BaseHmiObject as IHmiTableColumn;
                if (hmiTableColumn != null)
                {
                    iMaxNumOfObjects = ((HmiTableColumn)hmiObject.BaseHmiObject).MaxNumOfColumns;
                }
            }

            return iMaxNumOfObjects;
        }

        /// <summary>
        /// Stores the property name only for table columns, so GetChangedPropertyString finds
        /// nothing for other objects.
        /// </summary>
        private void BuildChangedPropertyString(IHmiObject hmiObject, string strValue)
        {
            changedTableColumn = hmiObject as IHmiTableColumn;
            if (changedTableColumn != null)
            {
                strChangeLog = strValue;
            }
            else
            {
                strChangeLog = string.Empty;
            }
        }
        #endregion
    }
}
