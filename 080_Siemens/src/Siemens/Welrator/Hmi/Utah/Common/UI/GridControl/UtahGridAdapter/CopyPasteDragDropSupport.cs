/*
 * Adds drag and drop and auto fill-out plug-ins to the grid copy and paste support. While
 * dragging, CanDrop hit-tests the cell under the mouse and tries the data formats in paste order,
 * returning a set of ReproductionModes flags. On drop, the flags are computed again and the paste
 * method for the chosen format is called. An auto fill-out stores its source area in a field when
 * it begins; when it ends, the field is read and cleared, and the areas go to the plug-in of each
 * filled column. HookEvents and UnhookEvents attach and detach these handlers on the body and the
 * row header.
 */
namespace Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.UtahGridAdapter
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Windows.Forms;
    using Siemens.Welrator.Hmi.Utah.Common.Base;
    using Siemens.Welrator.Hmi.Utah.Common.Services;
    using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding;
    using Siemens.Welrator.Hmi.Utah.Framework;

    /// <summary>
    /// The copy and paste support of a grid adapter extended by drag and drop: a drop on a cell is
    /// checked and done like a paste of the dragged data into that cell, and an auto fill-out can be
    /// handed to a plug-in of the filled column.
    /// </summary>
    public class CopyPasteDragDropSupport : CopyPasteSupport
    {
        /// <summary>Fills the target area of an auto fill-out from its source area.</summary>
        public delegate void AutoFilloutPlugin(IGrid grid, AreaDescription sourceArea, AreaDescription targetArea);

        /// <summary>
        /// Each instance has its own dictionary, keyed by column identifier with the default
        /// case-sensitive string comparison. A column holds at most one plug-in, and a second one
        /// stored under the same key replaces it.
        /// </summary>
        private readonly Dictionary<string, AutoFilloutPlugin> autoFilloutColumnPlugins = new Dictionary<string, AutoFilloutPlugin>();

        /// <summary>
        /// Set by GridAutoFilloutBegin, then read and reset to null by GridAutoFilloutEnd; it is
        /// null between fill-outs.
        /// </summary>
        protected AreaDescription autoFilloutSourceArea;

        public CopyPasteDragDropSupport(IGrid body, IGrid rowHeader, IHmiObjects manager, IContext context,
            ITransactionHost transactionHost, HmiObjectHandle parent)
            : base(body, rowHeader, manager, context, transactionHost, parent)
        {
        }

        /// <summary>
        /// A support that takes over the grids, manager, parent and settings of another one,
        /// which it replaces at the grid adapter.
        /// </summary>
        public CopyPasteDragDropSupport(CopyPasteDragDropSupport reproductionSupport)
            : this(reproductionSupport.body, reproductionSupport.rowHeader, reproductionSupport.manager,
                reproductionSupport.context, reproductionSupport.transactionHost, reproductionSupport.parent)
        {
            // The settings are copied so the replacing support treats creation, deletion and
            // object columns like the one it replaces.
            ColumnsRepresentingObject = reproductionSupport.ColumnsRepresentingObject;
            disableObjectCreation = reproductionSupport.disableObjectCreation;
            disableObjectDeletion = reproductionSupport.disableObjectDeletion;
            // The entries are copied into this instance's own dictionary, so plug-ins added later
            // to either support do not appear in the other; the delegates themselves are shared.
            foreach (KeyValuePair<string, AutoFilloutPlugin> plugin in reproductionSupport.autoFilloutColumnPlugins)
            {
                autoFilloutColumnPlugins[plugin.Key] = plugin.Value;
            }
        }

        /// <summary>The plug-ins that fill a column on auto fill-out, by column identifier.</summary>
        protected IDictionary<string, AutoFilloutPlugin> AutoFilloutColumnPlugins
        {
            // This returns the live dictionary, so a derived class registers a plug-in by adding
            // to it.
            get { return autoFilloutColumnPlugins; }
        }

        /// <summary>The type of the objects the grid shows.</summary>
        protected Type HmiType
        {
            get { return HmiTypeManaged; }
        }

        #region Drop checks

        /// <summary>
        /// Margin drops are refused by default. GridDragDrop acts only on modes with Main set, so
        /// an override that returns true here also needs its own handling of the drop.
        /// </summary>
        protected virtual bool CanDropInBodyMargin(IGrid grid, DragEventArgs args)
        {
            return false;
        }

        protected virtual bool CanDropInRowHeaderMargin(IGrid grid, DragEventArgs args)
        {
            return false;
        }

        protected virtual bool CanDropGridFormatInBody(IGrid grid, AreaDescription area, DragEventArgs args)
        {
            // The format is read once from the dragged data and reused for every cell check.
            GridAreaFormat gridFormat = new GridAreaFormat(args.Data);
            foreach (string columnIdent in area.ColumnIdentifiers)
            {
                // Every column and row pair is checked, and the first refusal ends the loop. A 2×3
                // area takes up to six checks; from CanDrop the area is one cell, so one check.
                foreach (object rowIdent in (object[])area.RowIdentifiers)
                {
                    if (!CanPasteGridFormatInBodyCell(grid, columnIdent, rowIdent, gridFormat, DropArgs(args)))
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Each CanDrop method wraps the dragged data with DropArgs and asks the matching CanPaste
        /// method, so a drop is accepted exactly where a paste of the same data would be.
        /// </summary>
        protected virtual bool CanDropGridFormatInRowHeaderDefaultInputRowCell(IGrid grid, string columnIdent, GridFormatSerializer serializer, DragEventArgs args)
        {
            return CanPasteGridFormatInRowHeaderDefaultInputRowCell(grid, columnIdent, serializer.GridFormat, DropArgs(args));
        }

        protected virtual bool CanDropGridFormatInRowHeaderCell(IGrid grid, string columnIdent, object rowIdent, GridFormatSerializer serializer, DragEventArgs args)
        {
            return CanPasteGridFormatInRowHeaderCell(grid, columnIdent, rowIdent, serializer.GridFormat, DropArgs(args));
        }

        /// <summary>
        /// No format-presence test is made here; the CanPaste method decides on the data alone.
        /// </summary>
        protected virtual bool CanDropSerializedPropertyInBodyCell(IGrid grid, string columnIdent, object rowIdent, DragEventArgs args)
        {
            return CanPasteSerializedPropertyInBodyCell(grid, columnIdent, rowIdent, DropArgs(args));
        }

        protected virtual bool CanDropUtahObjectsInBodyDefaultInputRowCell(IGrid grid, string columnIdent, DragEventArgs args, IProjectMerger merger)
        {
            return CanPasteUtahObjectsInBodyDefaultInputRowCell(grid, columnIdent, DropArgs(args), merger);
        }

        protected virtual bool CanDropUtahObjectsInBodyCell(IGrid grid, string columnIdent, object rowIdent, DragEventArgs args, IProjectMerger merger)
        {
            return CanPasteUtahObjectsInBodyCell(grid, columnIdent, rowIdent, DropArgs(args), merger);
        }

        protected virtual bool CanDropUtahObjectsInRowHeaderDefaultInputRowCell(IGrid grid, string columnIdent, DragEventArgs args)
        {
            return CanPasteUtahObjectsInRowHeaderDefaultInputRowCell(grid, columnIdent, DropArgs(args));
        }

        protected virtual bool CanDropUtahObjectsInRowHeaderCell(IGrid grid, string columnIdent, object rowIdent, DragEventArgs args)
        {
            return CanPasteUtahObjectsInRowHeaderCell(grid, columnIdent, rowIdent, DropArgs(args));
        }

        protected virtual bool CanDropTextInBodyDefaultInputRowCell(IGrid grid, string columnIdent, DragEventArgs args)
        {
            return CanPasteTextInBodyDefaultInputRowCell(grid, columnIdent, DropArgs(args));
        }

        protected virtual bool CanDropTextInBodyCell(IGrid grid, string columnIdent, object rowIdent, DragEventArgs args)
        {
            return CanPasteTextInBodyCell(grid, columnIdent, rowIdent, DropArgs(args));
        }

        protected virtual bool CanDropTextInRowHeaderDefaultInputRowCell(IGrid grid, string columnIdent, DragEventArgs args)
        {
            return CanPasteTextInRowHeaderDefaultInputRowCell(grid, columnIdent, DropArgs(args));
        }

        protected virtual bool CanDropTextInRowHeaderCell(IGrid grid, string columnIdent, object rowIdent, DragEventArgs args)
        {
            return CanPasteTextInRowHeaderCell(grid, columnIdent, rowIdent, DropArgs(args));
        }

        /// <summary>
        /// Whether the dragged data can be dropped where the mouse is, and as what: the formats are
        /// tried in the order of a paste (grid format, project objects, serialized property, text).
        /// </summary>
        protected virtual ReproductionModes CanDrop(IGrid grid, DragEventArgs args)
        {
            ReproductionModes mode = ReproductionModes.Forbidden;
            // A missing grid, event or data gives Forbidden, so the drag shows no effect.
            if (grid == null || args == null || args.Data == null)
            {
                return mode;
            }
            // Any grid other than the body, including one that is neither grid, is treated as the
            // row header.
            bool isBody = grid == Body;
            ReproductionModes side = isBody ? ReproductionModes.Body : ReproductionModes.RowHeader;
            string columnIdent;
            object rowIdent;
            // A point that hits no cell with both a column and a row counts as the margin of that
            // grid.
            if (!HitCell(grid, args, out columnIdent, out rowIdent))
            {
                if (isBody ? CanDropInBodyMargin(grid, args) : CanDropInRowHeaderMargin(grid, args))
                {
                    mode = ReproductionModes.Allowed | side | ReproductionModes.Margin;
                }
                return mode;
            }
            // The default input row is recognized by its identifier, so the checks for the default
            // row can differ from those for existing rows.
            bool defaultRow = rowIdent == AreaDescription.DefaultRow;
            IDataObject dataObject = args.Data;
            // The grid format is tested here with autoconversion off, on the single hit cell only.
            if (isBody && dataObject.GetDataPresent(typeof(GridAreaFormat).FullName, false)
                && CanDropGridFormatInBody(grid, new AreaDescription(new string[] { columnIdent }, new object[] { rowIdent }), args))
            {
                return ReproductionModes.Allowed | side | ReproductionModes.Main | ReproductionModes.GridFormat;
            }
            // The serializer reads the grid format only if a row header check asks for it.
            GridFormatSerializer serializer = new GridFormatSerializer(dataObject);
            if (!isBody && serializer.IsPresent
                && (defaultRow ? CanDropGridFormatInRowHeaderDefaultInputRowCell(grid, columnIdent, serializer, args) : CanDropGridFormatInRowHeaderCell(grid, columnIdent, rowIdent, serializer, args)))
            {
                return ReproductionModes.Allowed | side | ReproductionModes.Main | ReproductionModes.GridFormat;
            }
            IProjectMerger merger = GetMerger(dataObject);
            if (merger != null && merger.HasHmiObjects
                && (isBody
                    ? (defaultRow ? CanDropUtahObjectsInBodyDefaultInputRowCell(grid, columnIdent, args, merger) : CanDropUtahObjectsInBodyCell(grid, columnIdent, rowIdent, args, merger))
                    : (defaultRow ? CanDropUtahObjectsInRowHeaderDefaultInputRowCell(grid, columnIdent, args) : CanDropUtahObjectsInRowHeaderCell(grid, columnIdent, rowIdent, args))))
            {
                return ReproductionModes.Allowed | side | ReproductionModes.Main | ReproductionModes.UtahObjects;
            }
            // Serialized properties are tried only on an existing body row, never on the default
            // row or in the row header.
            if (isBody && !defaultRow && CanDropSerializedPropertyInBodyCell(grid, columnIdent, rowIdent, args))
            {
                return ReproductionModes.Allowed | side | ReproductionModes.Main | ReproductionModes.SerializedObject;
            }
            // Text is the last format tried. A text drop on a body cell, for example, gives
            // Allowed | Body | Main | Text, and with no match the mode stays Forbidden.
            if (IsTextFormatPresent(dataObject)
                && (isBody
                    ? (defaultRow ? CanDropTextInBodyDefaultInputRowCell(grid, columnIdent, args) : CanDropTextInBodyCell(grid, columnIdent, rowIdent, args))
                    : (defaultRow ? CanDropTextInRowHeaderDefaultInputRowCell(grid, columnIdent, args) : CanDropTextInRowHeaderCell(grid, columnIdent, rowIdent, args))))
            {
                mode = ReproductionModes.Allowed | side | ReproductionModes.Main | ReproductionModes.Text;
            }
            return mode;
        }

        #endregion

        #region Drag and drop

        /// <summary>Shows whether the dragged data may be dropped at the mouse position (copied).</summary>
        protected virtual void GridDragOver(object sender, DragEventArgs args)
        {
            // A sender that is not an IGrid becomes null and so gives Forbidden and
            // DragDropEffects.None.
            args.Effect = IsAllowed(CanDrop(sender as IGrid, args)) ? DragDropEffects.Copy : DragDropEffects.None;
        }

        /// <summary>Pastes the dropped data into the cell under the mouse.</summary>
        protected virtual void GridDragDrop(object sender, DragEventArgs args)
        {
            IGrid grid = sender as IGrid;
            // The mode from drag-over is not stored, so it is computed again here with the same
            // format order.
            ReproductionModes mode = CanDrop(grid, args);
            string columnIdent;
            object rowIdent;
            // The cell is hit-tested again because CanDrop does not return its identifiers.
            if (!IsAllowed(mode) || (mode & ReproductionModes.Main) == 0 || !HitCell(grid, args, out columnIdent, out rowIdent))
            {
                return;
            }
            AreaDescription cellArea = new AreaDescription(new string[] { columnIdent }, new object[] { rowIdent });
            // Only the first matching flag is acted on, in the same order CanDrop tests the
            // formats.
            if ((mode & ReproductionModes.GridFormat) != 0)
            {
                PasteGridFormatInBody(grid, args.Data, cellArea);
            }
            else if ((mode & ReproductionModes.UtahObjects) != 0)
            {
                if (grid == Body)
                {
                    PasteUtahObjectsInBody(grid, args.Data, cellArea);
                }
                else
                {
                    // The row header paste takes a selection and command arguments, so the cell
                    // area and the data are wrapped to match.
                    PasteUtahObjectsInRowHeader(grid, new Selection(cellArea), DropArgs(args));
                }
            }
            else if ((mode & ReproductionModes.SerializedObject) != 0)
            {
                PasteSerializedPropertyInBody(grid, args.Data, cellArea);
            }
            else if ((mode & ReproductionModes.Text) != 0)
            {
                PasteTextInBody(grid, args.Data, cellArea);
            }
        }

        /// <summary>The cell under the mouse of a drag, false where there is none.</summary>
        private static bool HitCell(IGrid grid, DragEventArgs args, out string columnIdent, out object rowIdent)
        {
            columnIdent = null;
            rowIdent = null;
            // The event coordinates are in screen space and are converted to the grid control's
            // client space before the hit test.
            Cell cell = grid?.HitTest(grid.BaseControl.PointToClient(new Point(args.X, args.Y)));
            if (cell?.AssociatedColumn == null || cell.AssociatedRow == null)
            {
                return false;
            }
            columnIdent = cell.AssociatedColumn.Identifier;
            rowIdent = cell.AssociatedRow.Identifier;
            return true;
        }

        /// <summary>The dragged data as the arguments of a paste.</summary>
        private static CommandArgs DropArgs(DragEventArgs args)
        {
            // The data object is the first entry of the argument array, where the paste methods
            // read it as ((object[])args.Arguments)[0].
            return new CommandArgs(null, new object[] { args.Data });
        }

        #endregion

        #region Events

        protected override void HookEvents()
        {
            base.HookEvents();
            // Both grids are handled alike; a null grid or one without a base control is skipped.
            foreach (IGrid grid in new IGrid[] { body, rowHeader })
            {
                if (grid?.BaseControl != null)
                {
                    grid.BaseControl.DragOver += GridDragOver;
                    grid.BaseControl.DragDrop += GridDragDrop;
                    grid.AutoFilloutBeginEvent += GridAutoFilloutBegin;
                    grid.AutoFilloutEndEvent += GridAutoFilloutEnd;
                }
            }
        }

        protected override void UnhookEvents()
        {
            // The handlers are detached before the base class unhooks, the reverse of the order in
            // HookEvents.
            foreach (IGrid grid in new IGrid[] { body, rowHeader })
            {
                if (grid?.BaseControl != null)
                {
                    grid.BaseControl.DragOver -= GridDragOver;
                    grid.BaseControl.DragDrop -= GridDragDrop;
                    grid.AutoFilloutBeginEvent -= GridAutoFilloutBegin;
                    grid.AutoFilloutEndEvent -= GridAutoFilloutEnd;
                }
            }
            base.UnhookEvents();
        }

        private void GridAutoFilloutBegin(object sender, AutoFillOutEventArgs args)
        {
            autoFilloutSourceArea = args.AutoFillOutArea;
        }

        /// <summary>Hands the filled area to the plug-in of each of its columns that has one.</summary>
        private void GridAutoFilloutEnd(object sender, AutoFillOutEventArgs args)
        {
            // The stored area is cleared before any check, so an end event without a matching
            // begin, or a later fill-out, never uses a stale source.
            AreaDescription sourceArea = autoFilloutSourceArea;
            autoFilloutSourceArea = null;
            if (sourceArea == null || args.AutoFillOutArea == null)
            {
                return;
            }
            // Each filled column with a plug-in gets one call with the whole source and target
            // areas. For a target over columns "A" and "B" with a plug-in only for "B", there is
            // one call; columns without a plug-in are skipped.
            foreach (string columnIdent in args.AutoFillOutArea.ColumnIdentifiers)
            {
                AutoFilloutPlugin plugin;
                if (autoFilloutColumnPlugins.TryGetValue(columnIdent, out plugin))
                {
                    plugin(sender as IGrid, sourceArea, args.AutoFillOutArea);
                }
            }
        }

        #endregion
    }
}
