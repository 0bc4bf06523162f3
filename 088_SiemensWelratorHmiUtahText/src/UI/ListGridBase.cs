/*
 * Base grid for list objects that sit under ParentHandle. Its view data is built from the object
 * collection, new objects are created under that handle, and the grid title is read as a localized
 * string for the concrete type. When a create request carries hints that mark Name, ListRange or
 * Comment as unaffected, HandleCreate copies the range entries of the row at the starting position
 * into the new list. After an operation the first cell of the body grid is selected. The Name,
 * ListRange and Comment columns share the grid width in the ratio 30/20/50.
 */
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.Utils.Helpers;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding.UtahDependencies;
using Siemens.Welrator.Hmi.Utah.Common.Services;
using Siemens.Welrator.Hmi.Utah.Common.UI.PriSecGridsViewBase;
using SystemDiagnosis = Siemens.Welrator.Hmi.Utah.SystemDiagnosis.ErrorService;
using System;
using System.Collections.Generic;
using System.Resources;

namespace Siemens.Welrator.Hmi.Utah.Text.UI
{
    /// <summary>
    /// Represents a grid, that provides functionality to handle the entries of a UtahBaseList.
    /// </summary>
    public abstract class ListGridBase : PrimaryGridBase
    {
        /// <summary>
        /// Created on the first read of GridTitle and reused.
        /// </summary>
        private MultiLanguageString gridTitle;
        /// <summary>
        /// Empty until set; BaseHandle returns it, so new objects are created under this parent.
        /// </summary>
        internal HmiObjectHandle ParentHandle = HmiObjectHandle.Empty;

        public ListGridBase(Type hmiType, ResourceManager resourceManager)
            : base(hmiType, resourceManager)
        {
        }

        protected override IViewData GridViewData
        {
            get
            {
                // A new view data object is built on every read.
                return new ListGridViewData(this.GetHmiObjectCollection());
            }
        }

        protected override bool CanCreateObject
        {
            get
            {
                return true;
            }
        }

        protected override void HandleCreate(object sender, HmiObjectViewDataCreateEventArgs args)
        {
            if (args != null && this.Manager != null)
            {
                string name = null;
                // When the hints mark Name as unaffected, the internal object name is passed
                // instead of null.
                if (args.CreationHints != null && args.CreationHints.UnaffectedColumns != null && args.CreationHints.UnaffectedColumns.Contains("Name")) name = HmiObjectConstants.InternalObjectName;

                // NewObject is set before any copying, so it stays set even if the range copy
                // below stops early.
                args.NewObject = Manager.CreateHmiObject(this.BaseHandle, name);

                if (args.NewObject != null && args.CreationHints != null && args.CreationHints.UnaffectedColumns != null)
                {
                    // Range entries are copied only when one of these three columns is marked as
                    // unaffected and the new object is a text/image list.
                    if (args.CreationHints.UnaffectedColumns.Contains("Name") || args.CreationHints.UnaffectedColumns.Contains("ListRange") || args.CreationHints.UnaffectedColumns.Contains("Comment"))
                    {
                        IHmiTextImageList hmiTextImageList = args.NewObject.BaseHmiObject as IHmiTextImageList;
                        if (hmiTextImageList != null)
                        {
                            HmiObjectViewData hmiObjectViewData = this.ViewData as HmiObjectViewData;
                            if (hmiObjectViewData != null)
                            {
                                IAreaData retrievedAreadData = null;
                                // Describes all columns of the row that starts at the create
                                // request's starting row.
                                AreaDescription areaDescription = new AreaDescription(AreaDescription.AllColumns, args.StartingRowId, 0);
                                try
                                {
                                    retrievedAreadData = hmiObjectViewData.RetrieveAreaData(areaDescription);
                                }
                                catch (SystemException ex)
                                {
                                    // A failed read is logged, and the new object keeps no copied
                                    // ranges.
                                    SystemDiagnosis.ErrorService.AddMessageToLogFile(this, ex);
                                    return;
                                }

                                if (retrievedAreadData != null && retrievedAreadData.ContainedArea != null && retrievedAreadData.ContainedArea.RowIdentifiers != null && retrievedAreadData.ContainedArea.RowIdentifiers.Length > 0)
                                {
                                    // The first row identifier of the area read is taken as the
                                    // source list.
                                    IHmiTextImageList source = hmiObjectViewData.ConvertToIHmiObject(((object[])retrievedAreadData.ContainedArea.RowIdentifiers)[0]) as IHmiTextImageList;
                                    if (source != null && source.ListEntries != null)
                                    {
                                        foreach (HmiObjectHandle listEntry in source.ListEntries)
                                        {
                                            IHmiObject listEntryObject = listEntry.GetHmiObject(this.Context);
                                            if (listEntryObject != null)
                                            {
                                                IHmiTextImageRange imageRange = listEntryObject.BaseHmiObject as IHmiTextImageRange;
                                                if (imageRange != null)
                                                {
                                                    // Each source range is copied with its type, bounds
                                                    // and entry handle; entries that cannot be resolved,
                                                    // or that are not ranges, are skipped.
                                                    hmiTextImageList.AddRange(imageRange.RangeValue.RangeType, imageRange.RangeValue.From, imageRange.RangeValue.To, imageRange.EntryHandle);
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
        }

        /// <summary>
        /// Selects the first cell of the first row of the first body; an empty grid gets no
        /// selection, and errors are passed to the exception handler.
        /// </summary>
        protected override void DoPostDoOperation()
        {
            try
            {
                IGrid bodyGrid = this.Grid.Bodies[0];
                if (bodyGrid != null)
                {
                    IRowAccess rowAccess = bodyGrid.Rows;
                    if (rowAccess != null && rowAccess.Count > 0)
                    {
                        Row row = rowAccess[0];
                        if (row != null && row.ContainedCells != null)
                        {
                            Cell cell = row.ContainedCells[0] as Cell;

                            if (cell != null)
                            {
                                ((IGridSelection)bodyGrid).CreateSelection(new string[] { cell.AssociatedColumn.Identifier }, new object[] { cell.AssociatedRow.Identifier });
                            }
                        }
                    }
                }
            }
            catch (SystemException ex)
            {
                ExceptionHandler.Handle(ex);
            }
        }

        protected override HmiObjectHandle BaseHandle
        {
            get { return this.ParentHandle; }
        }


        public override String GridTitle
        {
            get
            {
                if (this.gridTitle == null)
                {
                    // Looked up with the concrete type, so each subclass reads its own "GridTitle"
                    // resource.
                    this.gridTitle = new MultiLanguageString("GridTitle", this.GetType());
                }
                return this.gridTitle.ToString();
            }
        }

        public override void SetGridColumnsWidth()
        {
            if (this.Grid != null)
            {
                try
                {
                    IColumnAccess myColumns = this.BodyGrid.Columns;

                    int myGridWidth = this.BodyGrid.BaseControl.Width;

                    // For a grid 1000 pixels wide this gives 300, 200 and 500; the casts truncate,
                    // so the sum can fall a pixel or two short. A missing column throws, and the
                    // handler below deals with it.
                    myColumns["Name"].Width = (int)(myGridWidth * 0.3);
                    myColumns["ListRange"].Width = (int)(myGridWidth * 0.2);
                    myColumns["Comment"].Width = (int)(myGridWidth * 0.5);
                }
                catch (SystemException ex)
                {
                    ExceptionHandler.Handle(ex);
                }
            }
        }
    }
}
