/*
 * Drives the secondary grid that lists the ranges of a selected text or image list. Each row holds
 * a default marker, a value range and an entry. Selecting a list through LeftSelectHmiObjectHandle
 * swaps the collection's member selector, refreshes the column header and rebuilds the grid body.
 * Events from the range manager and from the parent list manager keep the create restrictions
 * current. Those restrictions come from a cached maximum entry count. The cache is reset to -2
 * whenever the selection, device type, list range or list type changes, and it is recomputed on
 * the next read. Column identifiers and sort conditions come from RangeGridViewData.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Resources;
using System.Windows.Forms;

using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.Services;
using Siemens.Welrator.Hmi.Utah.Common.UI;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.UtahGridAdapter;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding.UtahDependencies;
using Siemens.Welrator.Hmi.Utah.Common.UI.PriSecGridsViewBase;
using Siemens.Welrator.Hmi.Utah.SystemDiagnosis;

namespace Siemens.Welrator.Hmi.Utah.Text
{
    // ==========================================================================
    abstract internal class RangeGridBase : SecondaryGridBase
    {
        /// <summary>
        /// Set from outside. When present, SetGridRestrictions asks it to resize the right-hand
        /// grid after every restriction update.
        /// </summary>
        internal TextImageListControl parentTextImageListControl;

        /// <summary>
        /// Type of the list that owns the ranges. It picks the entry column's referred property and
        /// the parent manager whose change events are hooked.
        /// </summary>
        private Type parentHmiType;
        /// <summary>
        /// Cap for a UShort list range. MaxEntriesCount adds one more when the list allows a
        /// Default range type.
        /// </summary>
        private const int BITLISTRANGE_MAXENTRIESCOUNT = 2;
        /// <summary>
        /// Cap for a ULong list range, likewise raised by one when a Default range type is allowed.
        /// </summary>
        private const int BINARYLISTRANGE_MAXENTRIESCOUNT = 32;
        /// <summary>
        /// Suffix appended to the list range name to form the resource key of the range value
        /// column caption, so UShort gives UShortEntry.
        /// </summary>
        private const string COLUMN_HEADER_POSTFIX = "Entry";
        /// <summary>
        /// Cache for MaxEntriesCount. -2 means not yet computed, -1 means no cap, and any other
        /// value is the computed cap.
        /// </summary>
        private int maxEntriesCount = -2; //since -1 is a non-error result of the idividual calc-Method.
        private MultiLanguageString gridTitle = null;
        // ==========================================================================
        public RangeGridBase(Type parentHmiType, Type resourceType)
            :
            base(TypeResolver.TextImageRange, new ResourceManager(resourceType))
        {
            this.parentHmiType = parentHmiType;
        }
        // ==========================================================================
        protected override IViewData GridViewData
        {
            get
            {
                // A new view data object is built on each read. Its collection is filtered by the
                // current list selection, and it carries the Default, RangeValue and EntryHandle
                // columns.
                return new RangeGridViewData(parentHmiType, GetHmiObjectCollection(), GetHmiObjectColumnCollection(), Manager.Context);
            }
        }
        protected override bool CanCreateObject
        {
            get
            {
                // Creation is allowed only while the selected list still has room below its cap.
                // With no cap the limit falls back to 100, so creation stays on.
                return (MaxNumberOfInsertedEntries > 0);
            }
        }
        public override string GridTitle
        {
            get
            {
                // The title is created once and reused. Its resource key is resolved against the
                // runtime type, so each derived grid supplies its own text.
                if (gridTitle == null)
                {
                    gridTitle = new MultiLanguageString("GridTitle", GetType());
                }
                return gridTitle.ToString();
            }
        }
        // ==========================================================================
        // Scenario:  <User>
        //  1. klickt das "Neu"-Symbol in der Inputzeile des Grids
        protected override void HandleCreate(
            object sender, //alway the grid-adapter
            Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding.UtahDependencies.HmiObjectViewDataCreateEventArgs args)
        {
            if (args != null && Manager != null)
            {
                string objectName = null;
                // When the creation hints list Name as unaffected, the object is created with
                // HmiObjectConstants.InternalObjectName instead of a null name.
                if (args.CreationHints != null && args.CreationHints.UnaffectedColumns != null && args.CreationHints.UnaffectedColumns.Contains("Name"))
                {
                    objectName = HmiObjectConstants.InternalObjectName;
                }

                // The range is created under the selected list, BaseHandle. Everything after this
                // only fills in its entry.
                args.NewObject = Manager.CreateHmiObject(BaseHandle, objectName);

                // When EntryHandle is listed as unaffected, the entry is taken from the range in
                // the row at args.StartingRowId.
                if (args.NewObject != null && args.CreationHints != null && args.CreationHints.UnaffectedColumns != null && args.CreationHints.UnaffectedColumns.Contains(RangeGridViewData.COLUMNENTRYID))
                {
                    IHmiTextImageRange newRange = args.NewObject.BaseHmiObject as IHmiTextImageRange;
                    if (newRange != null)
                    {
                        HmiObjectViewData viewData = this.ViewData as HmiObjectViewData;
                        if (viewData != null)
                        {
                            IAreaData areaData = null;
                            AreaDescription area = new AreaDescription(AreaDescription.AllColumns, args.StartingRowId, 0);
                            try
                            {
                                areaData = viewData.RetrieveAreaData(area);
                            }
                            catch (SystemException exception)
                            {
                                // A failed lookup is logged and returns early, leaving
                                // args.NewObject created with its own entry.
                                ErrorService.AddMessageToLogFile(this, exception);
                                return;
                            }

                            if (areaData != null && areaData.ContainedArea != null)
                            {
                                object[] rowIdentifiers = areaData.ContainedArea.RowIdentifiers as object[];
                                if (rowIdentifiers != null && rowIdentifiers.Length != 0)
                                {
                                    IHmiTextImageRange sourceRange = viewData.ConvertToIHmiObject(rowIdentifiers[0]) as IHmiTextImageRange;
                                    if (sourceRange != null)
                                    {
                                        // Image entries are shared by assigning the same handle.
                                        // Text entries are copied instead: the new range keeps its
                                        // own text object, whose text table is filled from the
                                        // source text.
                                        if (sourceRange.EntryHandle.HmiType == TypeResolver.TextImage)
                                        {
                                            newRange.EntryHandle = sourceRange.EntryHandle;
                                        }
                                        else if (sourceRange.EntryHandle.HmiType == TypeResolver.TextObject)
                                        {
                                            IBaseText sourceText = sourceRange.EntryHandle.GetHmiObject(Context) as IBaseText;
                                            IBaseText targetText = newRange.EntryHandle.GetHmiObject(Context) as IBaseText;
                                            if (sourceText != null && targetText != null)
                                            {
                                                targetText.CopyTextTable(sourceText);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        // ==================================================================
        protected override void PostCreateGridAdapter()
        {
            try
            {
                if (GridAdapter != null)
                {
                    // Wraps the adapter's existing reproduction support in
                    // RangeGridBaseReproductionSupport, passing the original in. Nothing happens
                    // without an adapter or support, and exceptions go to ExceptionHandler.
                    CopyPasteDragDropSupport support = GridAdapter.ReproductionSupport;
                    if (support != null)
                    {
                        GridAdapter.ReproductionSupport = new RangeGridBaseReproductionSupport(
                            support);
                    }
                }
            }
            catch (SystemException exception)
            {
                ExceptionHandler.Handle(exception);
            }
        }
        // ==========================================================================
        protected override Row[] DoHandleGridSelection(Cell[] selectedCells)
        {
            try
            {
                // Default checkbox became selected
                if (selectedCells != null && selectedCells.Length == 1)
                {
                    Cell cell = selectedCells[0];
                    // Only handle cell which is in the column "Default". For these cells, CellData exists (not null).
                    if (cell != null && cell.CellData != null && cell.CellData.Content != null && cell.CellData.Content.MemberName != null && cell.CellData.Content.MemberName == RangeGridViewData.COLUMNDEFAULTCHECKBOXID)
                    {
                        object oCheckBoxValue = cell.CellData.Content.ReadAttribute();
                        if (oCheckBoxValue is bool)
                        {
                            // The inverted value is written inside a transaction captioned by the
                            // DefaultCaption resource, which is then finished with true.
                            using (UtahTransaction trans = UtahTransaction.CreateTransaction(new MultiLanguageString("DefaultCaption", GetType()), Context, true))
                            {
                                bool bCheckBoxValue = (bool)oCheckBoxValue;
                                cell.CellData.Content.WriteAttribute(!bCheckBoxValue);
                                UtahTransaction.FinishUtahTransaction(trans, true);
                            }
                        }
                    }
                }
            }
            catch (SystemException exception)
            {
                ExceptionHandler.Handle(exception);
            }
            // Returns null on every path, whatever was selected.
            return null;
        }

        public override void SetGridColumnsWidth()
        {
            if (Grid != null)
            {
                try
                {
                    if (BodyGrid != null && BodyGrid.Columns != null && BodyGrid.BaseControl != null)
                    {
                        // Splits the body width as 20, 20 and 50 percent. For 500 pixels, Default
                        // and RangeValue get 100 each and EntryHandle gets 250. Columns missing
                        // from the body are skipped.
                        int nWidth = BodyGrid.BaseControl.Width;

                        if (BodyGrid.Columns[RangeGridViewData.COLUMNDEFAULTCHECKBOXID] != null)
                        {
                            BodyGrid.Columns[RangeGridViewData.COLUMNDEFAULTCHECKBOXID].Width = (int)(nWidth * 0.2);
                        }

                        if (BodyGrid.Columns[RangeGridViewData.COLUMNRANGEVALUEID] != null)
                        {
                            BodyGrid.Columns[RangeGridViewData.COLUMNRANGEVALUEID].Width = (int)(nWidth * 0.2);
                        }

                        if (BodyGrid.Columns[RangeGridViewData.COLUMNENTRYID] != null)
                        {
                            BodyGrid.Columns[RangeGridViewData.COLUMNENTRYID].Width = (int)(nWidth * 0.5);
                        }
                    }
                }
                catch (Exception exception)
                {
                    ExceptionHandler.Handle(exception);
                }
            }
        }

        protected override void DoHookEvents()
        {
            base.DoHookEvents();

            // Creating or deleting ranges changes how many more entries fit, so both events lead
            // to SetGridRestrictions.
            IHmiObjectManagerEvents manager = Manager as IHmiObjectManagerEvents;
            if (null != manager)
            {
                manager.ObjectDeletedEvent += new HmiObjectEventHandler(this.ObjectCreatedDeletedEventHandler);
                manager.ObjectCreatedEvent += new HmiObjectEventHandler(this.ObjectCreatedDeletedEventHandler);
            }

            // The manager of the parent list type comes from the IManagerHost service. Its change
            // events report ListRange and ListType edits to ListChangedEventHandler.
            IHmiObjectManagerEvents parentManager =
                ((IManagerHost)(Context.GetService(typeof(IManagerHost))))
                    [parentHmiType] as IHmiObjectManagerEvents;
            if (null != parentManager)
            {
                parentManager.ObjectChangedEvent += new ObjectChangedEventHandler(this.ListChangedEventHandler);
            }
        }
        protected override void DoUnHookEvents()
        {
            // Removes the handlers added in DoHookEvents. A new delegate for the same method and
            // instance compares equal, so -= removes the earlier subscription. The base call comes
            // last, the reverse of the hook order.
            IHmiObjectManagerEvents manager = Manager as IHmiObjectManagerEvents;
            if (null != manager)
            {
                manager.ObjectDeletedEvent -= new HmiObjectEventHandler(this.ObjectCreatedDeletedEventHandler);
                manager.ObjectCreatedEvent -= new HmiObjectEventHandler(this.ObjectCreatedDeletedEventHandler);
            }

            IHmiObjectManagerEvents parentManager =
                ((IManagerHost)(Context.GetService(typeof(IManagerHost))))
                    [parentHmiType] as IHmiObjectManagerEvents;
            if (null != parentManager)
            {
                parentManager.ObjectChangedEvent -= new ObjectChangedEventHandler(this.ListChangedEventHandler);
            }

            base.DoUnHookEvents();
        }

        protected override IHmiObjectCollection GetHmiObjectCollection()
        {
            IHmiObjectCollection collection = null;

            if (Manager != null)
            {
                // Passes the member selector built from the current list selection, so the
                // collection holds the ranges of that list. Without a manager the result is null.
                collection = Manager.GetHmiObjectCollection(
                    null,
                    CreateMemberSelector());
            }
            return collection;
        }

        public override void HandleDeviceTypeChange(object source, Siemens.Welrator.Hmi.Utah.Device.DeviceTypeChangeEventArgs args)
        {
            base.HandleDeviceTypeChange(source, args);

            // SetGridRestrictions reads MaxEntriesCount, so the cache has to be reset before that
            // call.
            maxEntriesCount = -2; //changed device types need newly calculated maxEntriesCount-value
            SetGridRestrictions();
        }

        #region "LeftSelectHmiObjectHandle"
        //overridden Property: make explicit read-write access
        public override object LeftSelectHmiObjectHandle
        {
            get { return base.LeftSelectHmiObjectHandle; }
            set
            {
                // Only a HmiObjectHandle that differs from the current selection triggers the
                // update. Other values and repeats are ignored.
                if (value is HmiObjectHandle && !LeftSelectHmiObjectHandle.Equals(value))
                {
                    base.LeftSelectHmiObjectHandle = value;

                    maxEntriesCount = -2; //new list selection peed recalculation of maxEntriesCount

                    // An empty handle only stores the selection and resets the cache. The grid
                    // itself is left untouched.
                    if (((HmiObjectHandle)value) != HmiObjectHandle.Empty)
                    {
                        Common.Base.IHmiObject hmiObject = ((HmiObjectHandle)value).GetHmiObject(Context);
                        if (hmiObject != null)
                        {
                            HmiObjectViewData objData = this.ViewData as HmiObjectViewData;
                            if ((objData != null) && objData.Collection != null)
                            {
                                // The member selector is swapped before the restrictions and the
                                // rebuild, so the body reloads the ranges of the new list. The
                                // wait cursor is restored in finally even if a step throws.
                                Cursor orgCursor = Cursor.Current;
                                Cursor.Current = Cursors.WaitCursor;
                                try
                                {
                                    objData.Collection.MemberSelector = (IHmiObjectMemberSelector)CreateMemberSelector();
                                    SetGridRestrictions();
                                    if (Grid != null)
                                    {
                                        if (Grid.Bodies != null)
                                        {
                                            if (Grid.Bodies[0] != null)
                                            {
                                                UpdateColumHeader(hmiObject as IHmiTextImageList);
                                                ((IGridOperation)Grid.Bodies[0]).Rebuild();
                                            }
                                        }
                                    }
                                }
                                finally
                                {
                                    Cursor.Current = orgCursor;
                                }

                                if (GridAdapter != null)
                                {
                                    // Device-dependent columns are added only when the adapter had
                                    // no parent before and now gets a non-empty one, so this runs
                                    // once on the first real selection.
                                    bool noParent = GridAdapter.Parent == HmiObjectHandle.Empty;
                                    GridAdapter.Parent = BaseHandle;
                                    if (noParent && BaseHandle != HmiObjectHandle.Empty)
                                    {
                                        GridAdapter.AddOrRemoveColumnsDeviceDependent();
                                    }
                                }
                            }
                        }
                    }
                } //else: if no value change: do nothing
            }
        }
        protected override HmiObjectHandle BaseHandle
        {
            // Reads the same selection as LeftSelectHmiObjectHandle, typed as a handle.
            // HandleCreate passes it to Manager.CreateHmiObject as the owner of new ranges.
            get { return (HmiObjectHandle)base.LeftSelectHmiObjectHandle; }
        }
        #endregion "LeftSelectHmiObjectHandle"
        // ------------------------------------------------------------------
        private void ObjectCreatedDeletedEventHandler(object sender, HmiObjectEventArgs args)
        {
            // Runs for any creation or deletion the range manager reports, without filtering by
            // list.
            SetGridRestrictions();
        }
        private void ListChangedEventHandler(
            object sender,
            ObjectChangedEventArgs args)
        {
            if (args != null)
            {   //if ListRange or ListType change  = TextList to ImageList: Update everything to satisfy coherences between the two GUI-Elements
                if (args.PropertyName == "ListRange" || args.PropertyName == "ListType")
                {
                    maxEntriesCount = -2; //changed RangeListTypes need newly calculated maxEntriesCount-value
                    HmiObjectViewData viewData = this.ViewData as HmiObjectViewData;
                    if (viewData != null)
                    {
                        // The view data's cells are cleared before the restrictions are recomputed
                        // and the body is rebuilt for the new range or list type.
                        viewData.ClearCells();
                    }
                    SetGridRestrictions();
                    if (Grid != null)
                    {
                        if (Grid.Bodies != null)
                        {
                            if (Grid.Bodies[0] != null)
                            {
                                // The header caption follows the ListRange of the list in
                                // args.Object before the body is rebuilt.
                                UpdateColumHeader(args.Object as IHmiTextImageList);
                                ((IGridOperation)Grid.Bodies[0]).Rebuild();
                            }
                        }
                    }
                }
            }
        }
        // ==========================================================================
        private MemberSelector CreateMemberSelector()
        {
            MemberSelector selector = new MemberSelector();

            // The cast to HmiObjectHandle? yields null unless the selection holds a
            // HmiObjectHandle. Without a manager or a handle, an empty MemberSelector is returned.
            if (Manager != null && (LeftSelectHmiObjectHandle as HmiObjectHandle?) != null)
            {
                HmiObjectHandle p_handle = (HmiObjectHandle)LeftSelectHmiObjectHandle;
                Common.Base.IHmiObject parentObject = p_handle.GetHmiObject(Context);

                if (parentObject != null)
                {
                    // The current sort order is kept across selection changes. If none is set, the
                    // Default column's ascending condition applies, which sorts by range type,
                    // then From, then To.
                    string sortString = string.Empty;

                    HmiObjectViewData viewData = this.ViewData as HmiObjectViewData;
                    if (viewData != null && viewData.Collection != null && viewData.Collection.MemberSelector != null)
                    {
                        sortString = viewData.Collection.MemberSelector.SorterString;

                        if (string.IsNullOrEmpty(sortString))
                        {
                            if (GridAdapter != null)
                            {
                                ColumnDescription colDesc = GridAdapter["Default"];
                                if (colDesc != null)
                                {
                                    sortString = colDesc.SortConditionAsc;
                                }
                            }
                        }
                    }

                    // Builds a parent-based selector for p_handle from the list's device, the
                    // manager's HMI type and the chosen sort string.
                    selector = ParentSelector.Create(
                        null,
                        p_handle,
                        parentObject.Device,
                        Manager.HmiType,
                        null,
                        sortString);
                }
                else
                {
                    // A handle whose object cannot be resolved gets a selector for the empty
                    // parent.
                    selector = ParentSelector.Create(HmiObjectHandle.Empty, "");
                }
            }

            return selector;
        }
        // ==========================================================================
        private void SetGridRestrictions()
        {
            if (Grid != null)
            {
                if (Grid.Bodies != null)
                {
                    // The input row is shown only while creation is allowed, and auto-fill may
                    // insert no more rows than remain under the cap. Both read MaxEntriesCount,
                    // computing it if the cache was reset.
                    if (Grid.Bodies[0] != null)
                    {
                        ((IGridLayout)Grid.Bodies[0]).DefaultInputRow = this.CanCreateObject;
                        ((IGridAutoFillout)Grid.Bodies[0]).MaxNumberOfAutoFillOutInsertedRows = this.MaxNumberOfInsertedEntries;
                    }
                }
            }
            // Creation through copy and paste is switched off under the same condition as the
            // input row.
            if (GridAdapter != null && GridAdapter.ReproductionSupport != null)
            {
                ((CopyPasteSupport)GridAdapter.ReproductionSupport).DisableObjectCreation = !this.CanCreateObject;
            }

            if (parentTextImageListControl != null)
            {
                parentTextImageListControl.SetRightGridHeight();
            }
        }

        // ==========================================================================
        // The entry column refers to the entry of the list:
        // In case of a TextList: the referred property is "Text"
        // In case of an ImageList: the referred property is "de-DE"
        // ==========================================================================
        private HmiObjectColumn[] GetHmiObjectColumnCollection()
        {
            // Column order matters: UpdateColumHeader addresses the range value column by index 1.
            List<HmiObjectColumn> columns = new List<HmiObjectColumn>();

            columns.Add(new HmiObjectColumn(RangeGridViewData.COLUMNDEFAULTCHECKBOXID, RangeGridViewData.COLUMNDEFAULTCHECKBOXID));
            columns.Add(new HmiObjectColumn(RangeGridViewData.COLUMNRANGEVALUEID, RangeGridViewData.COLUMNRANGEVALUEID));

            HmiObjectColumn entryColumn = new HmiObjectColumn(RangeGridViewData.COLUMNENTRYID, RangeGridViewData.COLUMNENTRYID);
            // Any other parent type leaves ReferredPropertyNames unset.
            if (parentHmiType == TypeResolver.TextList)
            {
                entryColumn.ReferredPropertyNames = new string[] { "Text" };
            }
            else if (parentHmiType == TypeResolver.ImageList)
            {
                entryColumn.ReferredPropertyNames = new string[] { "de-DE" };
            }
            columns.Add(entryColumn);

            return columns.ToArray();
        }
        // ==========================================================================
        private int MaxEntriesCount
        {
            get
            {
                // Computed only while the cache holds -2. If nothing is selected, or the handle
                // does not resolve to a HmiTextImageList, the value stays -2 and the lookup
                // repeats on the next read.
                if (maxEntriesCount == -2)
                {
                    object a = LeftSelectHmiObjectHandle;
                    if (a is HmiObjectHandle && (HmiObjectHandle)a != HmiObjectHandle.Empty)
                    {
                        HmiTextImageList parentList = ((HmiObjectHandle)a).GetHmiObject(Context) as HmiTextImageList;
                        if (parentList != null)
                        {
                            // A ULong list whose allowed range types include Default gets 32 + 1 =
                            // 33. A UShort list without Default gets 2. Other ranges get -1,
                            // meaning no cap, and skip the Default check.
                            if (parentList.ListRange == ListRange.UShort)
                            {
                                maxEntriesCount = BITLISTRANGE_MAXENTRIESCOUNT;
                            }
                            else if (parentList.ListRange == ListRange.ULong)
                            {
                                maxEntriesCount = BINARYLISTRANGE_MAXENTRIESCOUNT;
                            }
                            else
                            {
                                maxEntriesCount = -1;
                            }

                            if (maxEntriesCount > -1)
                            {
                                RangeTypeId[] allowedRangeTypes = parentList.GetAllowedRangeTypes();
                                if (allowedRangeTypes != null)
                                {
                                    foreach (RangeTypeId rangeTypeId in allowedRangeTypes)
                                    {
                                        if (rangeTypeId == RangeTypeId.Default)
                                        {
                                            // Adds at most one, since the loop stops at the first
                                            // Default.
                                            maxEntriesCount++;
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                return maxEntriesCount;
            }
        }
        private int MaxNumberOfInsertedEntries
        {
            get
            {
                // 100 is returned whenever no cap applies, that is when MaxEntriesCount is -1 or
                // still -2.
                int l_MaxNumberOfInsertedEntries = 100;

                if (MaxEntriesCount >= 0)
                {
                    object a = LeftSelectHmiObjectHandle;
                    if (a is HmiObjectHandle && (HmiObjectHandle)a != HmiObjectHandle.Empty)
                    {
                        HmiTextImageList parentList = ((HmiObjectHandle)a).GetHmiObject(Context) as HmiTextImageList;
                        if (parentList != null)
                        {
                            // This is the remaining room. With a cap of 33 and 30 existing
                            // entries, 3 more may be inserted. A list already over its cap yields
                            // 0 instead of a negative count.
                            l_MaxNumberOfInsertedEntries = MaxEntriesCount - parentList.EntriesCount;
                            if (l_MaxNumberOfInsertedEntries < 0)
                            {
                                l_MaxNumberOfInsertedEntries = 0;
                            }
                        }
                    }
                }

                return l_MaxNumberOfInsertedEntries;
            }
        }

        private void UpdateColumHeader(IHmiTextImageList hmiTextImageList)
        {
            if (hmiTextImageList != null)
            {
                ListRange listRange = hmiTextImageList.ListRange;
                // The resource key is the enum name plus Entry, looked up in resources tied to the
                // ListRange type. For example, ListRange.ULong gives ULongEntry.
                MultiLanguageString captionText = new MultiLanguageString(listRange.ToString() + COLUMN_HEADER_POSTFIX, listRange.GetType());
                // Grid and Grid.Bodies are used unchecked here; both callers test them before
                // calling.
                var bodyGrid = Grid.Bodies[0];
                var rangeValueColumn = bodyGrid?.Columns[1];
                if (rangeValueColumn != null)
                {
                    // Writes the localized caption into the column header caption item of the
                    // range value column.
                    GridAdapter.ColumnHeader.CaptionItems[rangeValueColumn.Identifier, 0].Content.WriteAttribute(captionText.ToString());
                }
            }
        }
    }
    // ==========================================================================
}
