/*
 * Adds copy, paste and delete behaviour for an in-place points grid on top of
 * CopyPasteDragDropSupport. The public Do… entry points first store the grid and selection in the
 * inherited targetGrid and targetSelection fields, and the protected Can… checks read those
 * fields, so the fields must be set before the checks run. Outside row-area commands, copy is
 * refused when the selection reaches the default row. Paste extends the base formats with
 * comma-separated text of two integers per line: CanPasteCSVPointsInRowBody checks it cell by
 * cell, and PasteCSVItemInBody then writes it into selected rows or appends it as new points.
 * Before a row delete, the handle of the first following row outside the selection is put into the
 * command arguments.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.Services;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.UtahGridAdapter;
using Siemens.Welrator.Hmi.Utah.Framework;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace
{
    /// <summary>
    ///     Class for Copy and Paste support
    /// </summary>
    /// <seealso cref="Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.UtahGridAdapter.CopyPasteDragDropSupport" />
    internal class PointsControlInplaceCopyPasteSupport : CopyPasteDragDropSupport
    {
        /// <summary>
        /// The utah grid adapter
        /// </summary>
        private readonly GridControl.UtahGridAdapter.UtahGridAdapter utahGridAdapter;

        /// <summary>
        ///     Initializes a new instance of the
        ///     <see cref="PointsControlInplaceCopyPasteSupport" />
        ///  class.
        /// </summary>
        /// <param name="reproductionSupport">The reproduction support.</param>
        public PointsControlInplaceCopyPasteSupport(CopyPasteDragDropSupport reproductionSupport)
            : base(reproductionSupport)
        {
        }

        /// <summary>
        ///     Initializes a new instance of the
        ///     <see cref="PointsControlInplaceCopyPasteSupport" />  class.
        /// </summary>
        /// <param name="utahGridAdapter">The Utah grid adapter.</param>
        public PointsControlInplaceCopyPasteSupport(GridControl.UtahGridAdapter.UtahGridAdapter utahGridAdapter)
            : base(utahGridAdapter.reproductionSupport)
        {
            // Only this constructor sets the adapter; the constructor taking a reproduction
            // support leaves the field null.
            this.utahGridAdapter = utahGridAdapter;
        }

        /// <summary>
        ///     Decides whether an copy is possible.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="commandArgs">The <see cref="CommandArgs" />.</param>
        /// <returns>
        ///     <c>True</c> if an copy is possible, <c>False</c> otherwise.
        /// </returns>
        protected override bool CanEditCopy(object sender, CommandArgs commandArgs)
        {
            // The base check runs on the selection as it is; only afterwards is the shared field
            // replaced.
            var result = base.CanEditCopy(sender, commandArgs);
            // This overwrites the inherited field, not a local copy, so every later reader of
            // targetSelection sees the joined selection; the default-row test below relies on it.
            targetSelection = JoinAreasAndDefaultArea(targetSelection);

            //the last row contains default row, not available for copy
            return result && !targetSelection.Last.RowIdentifiers.Contains(AreaDescription.DefaultRow);
        }

        /// <summary>
        ///     Update the user interface elements
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="grid">The <see cref="IGrid" />.</param>
        /// <param name="targetSelection">The target selection in the grid.</param>
        /// <param name="commandArgs">The <see cref="CommandArgs" />.</param>
        /// <returns>true if command is handled</returns>
        public override bool DoEditCopyUpdateUI(
            object sender,
            IGrid grid,
            Selection targetSelection,
            CommandArgs commandArgs)
        {
            // Stored in the inherited fields because CanEditCopy reads the field rather than a
            // parameter.
            this.targetSelection = targetSelection;
            targetGrid = grid;

            // Row-area commands enable the copy UI unconditionally; any other command enables it
            // only when CanEditCopy allows it.
            if (IsCommandForRowArea(sender, commandArgs) == true)
            {
                GridControl.UtahGridAdapter.CopyPasteSupport.UpdateUiElements(sender, commandArgs, true);
            }
            else
            {
                GridControl.UtahGridAdapter.CopyPasteSupport.UpdateUiElements(sender, commandArgs, CanEditCopy(sender, commandArgs));
            }

            // Always reports the command as handled, whether copy was enabled or not.
            return true;
        }


        /// <summary>
        ///     Does EditCopy.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="grid">The <see cref="IGrid" />.</param>
        /// <param name="targetSelection">The target selection in the grid.</param>
        /// <param name="commandArgs">The <see cref="CommandArgs" />.</param>
        /// <returns><c>True</c> if copy was possible, false otherwise.</returns>
        public override bool DoEditCopy(object sender, IGrid grid, Selection targetSelection, CommandArgs commandArgs)
        {
            var result = false;

            this.targetSelection = targetSelection;
            targetGrid = grid;

            var commandForRowArea = IsCommandForRowArea(sender, commandArgs);

            // Proceeds when the command targets a row area or CanEditCopy allows it; because of
            // short-circuiting, CanEditCopy and its rewrite of targetSelection run only for
            // commands outside the row area.
            if ((commandForRowArea == false && CanEditCopy(sender, commandArgs) == false) == false)
            {
                // The previous cursor is saved so the finally block restores it even when a copy
                // step throws; the exception itself still propagates.
                var tmpCursor = Cursor.Current;
                Cursor.Current = Cursors.WaitCursor;

                try
                {
                    // Cell-area commands copy only the area from GetCellArea, and a null area
                    // copies nothing and returns false; every other command copies the whole
                    // selection.
                    if (IsCommandForCellArea(sender, commandArgs))
                    {
                        var cellArea = GetCellArea();
                        if (cellArea != null)
                        {
                            DoEditCellCopy(cellArea, commandArgs);
                            result = true;
                        }
                    }
                    else
                    {
                        DoEditSelectionCopy(grid, commandArgs);
                        result = true;
                    }
                }
                finally
                {
                    Cursor.Current = tmpCursor;
                }
            }

            return result;
        }


        protected override ReproductionModes CanPaste(IGrid grid, Selection targetSelection, CommandArgs commandArgs)
        {
            var dataObject = GetDataObject(commandArgs);

            // The base decision wins whenever it is not Forbidden, and also when the data has no
            // comma-separated format; only a CSV payload that the base rejects falls through to
            // the point check.
            var reproductionMode = base.CanPaste(grid, targetSelection, commandArgs);

            if (reproductionMode != ReproductionModes.Forbidden || !IsCommaSeparatedValue(dataObject))
            {
                return reproductionMode;
            }

            // CanPasteCSVPointsInRowBody reads the data from commandArgs.Arguments[0], not from
            // dataObject above. Success is reported as a main body paste whose only format flag is
            // CommaSeparatedValue, which makes DoEditPaste route it to PasteCSVItemInBody.
            if (CanPasteCSVPointsInRowBody(grid, targetSelection, commandArgs))
            {
                reproductionMode = ReproductionModes.Allowed |
                                   ReproductionModes.Body | ReproductionModes.Main | ReproductionModes.CommaSeparatedValue;

                return reproductionMode;
            }

            return ReproductionModes.Forbidden;
        }


        /// <summary>
        ///     Does EditPaste.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="grid">The <see cref="IGrid" />.</param>
        /// <param name="targetSelection">The target selection in the grid.</param>
        /// <param name="commandArgs">The <see cref="CommandArgs" />.</param>
        /// <returns>true if copy paste operation is possible, otherwise false.</returns>
        public override bool DoEditPaste(object sender, IGrid grid, Selection targetSelection, CommandArgs commandArgs)
        {
            this.targetSelection = targetSelection;
            targetGrid = grid;

            // Data from the command arguments takes precedence; the clipboard is read only when
            // the arguments carry none.
            var dataObject = GetDataObjectFromCommandArgs(commandArgs);

            if (dataObject == null)
            {
                dataObject = FormatterService.GetClipboardData();
            }

            // The parameter shadows the field here, so the fields keep the selection as passed in
            // and the joined selection is used only for this paste.
            targetSelection = JoinAreasAndDefaultArea(targetSelection);
            var preparedCommandArgs = PrepareCommandArgsWithDataObject(dataObject, commandArgs);

            // CanPaste and every paste helper below receive the prepared arguments, not the
            // original ones.
            var reproductionMode = CanPaste(grid, targetSelection, preparedCommandArgs);

            if (GridControl.UtahGridAdapter.CopyPasteSupport.IsAllowed(reproductionMode))
            {
                // Dispatch is by target first (body or row header), then main area or margin, then
                // format. Formats are tested in a fixed order (grid format, Utah objects,
                // serialized object, text, then CSV in the body), so when several flags are set
                // the first match wins.
                if ((reproductionMode & ReproductionModes.Body) == ReproductionModes.Body)
                {
                    if ((reproductionMode & ReproductionModes.Main) == ReproductionModes.Main)
                    {
                        if ((reproductionMode & ReproductionModes.GridFormat) == ReproductionModes.GridFormat)
                        {
                            PasteGridFormatInBody(grid, targetSelection, preparedCommandArgs);
                        }
                        else if ((reproductionMode & ReproductionModes.UtahObjects) ==
                                 ReproductionModes.UtahObjects)
                        {
                            PasteUtahObjectsInBody(grid, targetSelection, preparedCommandArgs);
                        }
                        else if ((reproductionMode & ReproductionModes.SerializedObject) ==
                                 ReproductionModes.SerializedObject)
                        {
                            PasteSerializedPropertyInBody(grid, targetSelection, preparedCommandArgs);
                        }
                        else if ((reproductionMode & ReproductionModes.Text) == ReproductionModes.Text)
                        {
                            PasteTextInBody(grid, targetSelection, preparedCommandArgs);
                        }

                        else if ((reproductionMode & ReproductionModes.CommaSeparatedValue) ==
                                 ReproductionModes.CommaSeparatedValue)
                        {
                            PasteCSVItemInBody(grid, targetSelection, preparedCommandArgs);
                        }
                    }
                    else if ((reproductionMode & ReproductionModes.Margin) == ReproductionModes.Margin)
                    {
                        PasteInBodyMargin(grid, preparedCommandArgs);
                    }
                }
                else if ((reproductionMode & ReproductionModes.RowHeader) == ReproductionModes.RowHeader)
                {
                    if ((reproductionMode & ReproductionModes.Main) == ReproductionModes.Main)
                    {
                        if ((reproductionMode & ReproductionModes.GridFormat) == ReproductionModes.GridFormat)
                        {
                            PasteGridFormatInRowHeader(grid, targetSelection, preparedCommandArgs);
                        }
                        else if ((reproductionMode & ReproductionModes.UtahObjects) ==
                                 ReproductionModes.UtahObjects)
                        {
                            PasteUtahObjectsInRowHeader(grid, targetSelection, preparedCommandArgs);
                            // Only this branch copies the prepared arguments back into the
                            // caller's commandArgs, so the caller sees them as
                            // PasteUtahObjectsInRowHeader left them.
                            commandArgs.Arguments = preparedCommandArgs.Arguments;
                        }
                        else if ((reproductionMode & ReproductionModes.Text) == ReproductionModes.Text)
                        {
                            // The row header has no serialized-object or CSV branch, so those
                            // modes paste nothing here.
                            PasteTextInRowHeader(grid, targetSelection, preparedCommandArgs);
                        }
                    }
                    else if ((reproductionMode & ReproductionModes.Margin) == ReproductionModes.Margin)
                    {
                        PasteInRowHeaderMargin(grid, preparedCommandArgs);
                    }
                }
            }

            // The result reflects the permission only: an allowed mode that matched no branch
            // still returns true.
            return GridControl.UtahGridAdapter.CopyPasteSupport.IsAllowed(reproductionMode);
        }


        /// <summary>
        ///     DoEditDeletePreProcessing.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="grid">The <see cref="IGrid" />.</param>
        /// <param name="targetSelection">The target selection in the grid.</param>
        /// <param name="commandArgs">The <see cref="CommandArgs" />.</param>
        public override void DoEditDeletePreProcessing(object sender, IGrid grid, Selection targetSelection,
            CommandArgs commandArgs)
        {
            // Null input leaves the arguments untouched, and so does a command outside the row
            // area below.
            if (grid == null || targetSelection == null || commandArgs == null)
            {
                return;
            }

            this.targetSelection = targetSelection;
            targetGrid = grid;

            if (!IsCommandForRowArea(sender, commandArgs))
            {
                return;
            }

            // get last row id, the one we are going to remove.
            var rowIdent = targetSelection.Last != null && targetSelection.Last.RowIdentifiers.Length > 0
                ? targetSelection.Last.RowIdentifiers[targetSelection.Last.RowIdentifiers.Length - 1]
                : null;

            // The walk starts at the last row identifier of the last selected area and repeatedly
            // moves to the second row identifier of that row's area data. Visited rows go into
            // this table, whose indexer yields null for a missing key, so a cycle of row links
            // ends the loop instead of repeating forever.
            IDictionary alreadyConvertedRows = new Hashtable();
            var convertedHandler = HmiObjectHandle.Empty;

            // Each pass looks up the current row under the leftmost column. A next row that is
            // still selected is skipped and the walk continues from it; the first next row outside
            // the selection is converted to an HmiObjectHandle and ends the loop. Example:
            // deleting A and B, where B leads to C and C is not selected, yields C's handle.
            while (rowIdent != null)
            {
                try
                {
                    var area = new AreaDescription(new[] { "_mostleftcolumn_" }, new object[] { rowIdent });
                    var areaData = Body.GridData.RetrieveAreaData(area);

                    // Cleared before the checks so the loop stops unless a new, unvisited row
                    // identifier is found.
                    rowIdent = null;
                    convertedHandler = HmiObjectHandle.Empty;

                    if (areaData.ContainedArea.RowIdentifiers.Length > 1
                        && areaData.ContainedArea.RowIdentifiers[1] != null
                        && alreadyConvertedRows[areaData.ContainedArea.RowIdentifiers[1]] == null)
                    {
                        // the next one, can safely ignore the first value that would be the dynamic ID
                        rowIdent = areaData.ContainedArea.RowIdentifiers[1];
                        alreadyConvertedRows[rowIdent] = true;

                        if (!RowIdentifierInSelection(rowIdent, targetSelection))
                        {
                            convertedHandler = GridControl.DataBinding.UtahDependencies.HmiObjectViewData.ConvertToHmiObjectHandle(rowIdent, context);
                            rowIdent = null;
                        }
                    }
                }
                catch
                {
                    // Any failure while reading area data or converting ends the walk, and the
                    // handle stays Empty.
                    break;
                }
            }

            // The delete result goes in front of any existing arguments so it sits at index 0;
            // when no row was found it carries HmiObjectHandle.Empty.
            var commandArguments = commandArgs.Arguments != null
                ? new ArrayList(commandArgs.Arguments)
                : new ArrayList();
            commandArguments.Insert(0,
                new ReproductionResultArgs(new HmiObjectHandle[] { convertedHandler },
                    ReproductionResultArgs.ReproductionOperation.Delete));
            commandArgs.Arguments = commandArguments.ToArray();
        }

        /// <summary>
        ///     Decides whether an delete is possible.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="commandArgs">The <see cref="CommandArgs" />.</param>
        /// <returns>
        ///     <c>True</c> if an delete is possible, <c>False</c> otherwise.
        /// </returns>
        protected override bool CanEditDelete(object sender, CommandArgs commandArgs)
        {
            // Reads the targetSelection field set by an earlier Do… call. The grid must keep at
            // least two rows besides those of the last selected area: 5 rows with 3 selected gives
            // 5 > 4 and allows deletion, while 4 rows with 3 selected is refused.
            return base.CanEditDelete(sender, commandArgs) &&
                   Body.GridData.GetRowCount() > targetSelection.Last.RowIdentifiers.Length + 1;
        }

        #region Paste CSV in RowBody

        /// <summary>
        /// Fails on the first area or cell that cannot take its value; any exception while checking
        /// an area also counts as a refusal.
        /// </summary>
        protected virtual bool CanPasteCSVPointsInRowBody(IGrid grid, Selection targetSelection, CommandArgs commandArgs)
        {
            if (grid == null || targetSelection == null || commandArgs == null)
            {
                return false;
            }

            // Parsing yields null unless every line holds two integers, so any other payload is
            // refused here.
            var pointList = GetPointListFromCSV(commandArgs.Arguments[0] as IDataObject);

            if (pointList == null || !pointList.Any())
            {
                return false;
            }

            var success = true;
            foreach (AreaDescription area in targetSelection)
            {
                try
                {
                    // A trailing DefaultRow identifier is not counted as an existing row; points
                    // for it are the ones to be appended.
                    var areaIsDefaultRow = area.RowIdentifiers.Last() == AreaDescription.DefaultRow;
                    var cnt = area.RowIdentifiers.Length;

                    if (areaIsDefaultRow)
                    {
                        cnt--;
                    }

                    // An area passes when its counted rows equal the grid's RowCellAssoc count or
                    // the number of points, or when it ends in the default row. Example: 3 points
                    // into 2 ordinary rows of a 5-row grid without the default row is refused.
                    var cntPoints = pointList.Length;

                    // points pasted in RowBody are either defaultRow or new Row
                    if (cnt != ((ViewData)grid.GridData).RowCellAssoc.Count && areaIsDefaultRow == false &&
                        cnt != cntPoints)
                    {
                        return false;
                    }

                    // The Number column is ignored; at least two other columns must remain, and
                    // each must be a property name of UIPoint.
                    var columnIdentifiers = area.ColumnIdentifiers.Where(x => x != "Number")
                        .ToArray();

                    if (columnIdentifiers == null || !columnIdentifiers.Any() || columnIdentifiers.Length == 1)
                    {
                        return false;
                    }

                    if (!IsMyPointGrid(columnIdentifiers))
                    {
                        return false;
                    }

                    // Existing rows are checked only when the area has more than one row
                    // identifier, and only up to the number of points. Value j of point k is
                    // checked against column j, so column order decides which coordinate goes
                    // where; with more than two columns the index runs past the two values and the
                    // catch returns false.
                    if (area.RowIdentifiers.Length > 1)
                    {
                        for (var k = 0; k < cnt; k++)
                        {
                            if (k >= pointList.Length)
                            {
                                break;
                            }

                            var rowIdent = area.RowIdentifiers[k];
                            for (var j = 0; j < columnIdentifiers.Length; j++)
                            {
                                var columnIdent = columnIdentifiers[j];
                                var copiedItem = pointList[k][j];
                                success = CSVCanPasteTextInBodyCell(grid,
                                    columnIdent,
                                    rowIdent,
                                    copiedItem);
                                if (!success)
                                {
                                    return false;
                                }
                            }
                        }
                    }

                    // Points beyond the counted rows are checked against the default row. Example:
                    // rows r1, r2 and the default row with 4 points check points 0 and 1 against
                    // r1 and r2, and points 2 and 3 against the default row.
                    if (areaIsDefaultRow)
                    {
                        var rowIdent = area.RowIdentifiers.Last();
                        for (var k = cnt; k < pointList.Length; k++)
                        {
                            if (k >= pointList.Length)
                            {
                                break;
                            }

                            for (var j = 0; j < columnIdentifiers.Length; j++)
                            {
                                var columnIdent = columnIdentifiers[j];
                                var copiedItem = pointList[k][j];
                                success = CSVCanPasteTextInBodyCell(grid,
                                    columnIdent,
                                    rowIdent,
                                    copiedItem);
                                if (!success)
                                {
                                    return false;
                                }
                            }
                        }
                    }
                }
                catch (Exception)
                {
                    return false;
                }
            }

            // An empty selection also ends here with true.
            return success;
        }

        /// <summary>
        /// Each area is pasted separately in its own transaction, and the per-area results are
        /// discarded.
        /// </summary>
        protected virtual void PasteCSVItemInBody(IGrid grid, Selection targetSelection, CommandArgs commandArgs)
        {
            foreach (AreaDescription area in targetSelection)
            {
                PasteCSVItemInBody(grid, commandArgs.Arguments[0] as IDataObject, area);
            }
        }


        /// <summary>
        /// Overwrites the area's existing rows with parsed points, then may append the rest as new
        /// rows, all within one transaction named from the PasteUndo resource.
        /// </summary>
        protected virtual bool PasteCSVItemInBody(IGrid grid, IDataObject dataObject, AreaDescription area)
        {
            if (grid == null || dataObject == null || area == null)
            {
                return false;
            }

            var result = false;
            var pointList = GetPointListFromCSV(dataObject);
            if (pointList == null || !pointList.Any())
            {
                return result;
            }

            var isDefaultRow = area.RowIdentifiers.Last() == AreaDescription.DefaultRow;
            // Same column rules as CanPasteCSVPointsInRowBody; failing them returns false before
            // any transaction starts.
            var columnIdentifiers = area.ColumnIdentifiers.Where(x => x != "Number").ToArray();

            if (columnIdentifiers == null || !columnIdentifiers.Any() || columnIdentifiers.Length == 1)
            {
                return false;
            }

            if (!IsMyPointGrid(columnIdentifiers))
            {
                return result;
            }

            var success = true;
            using (var writableTransaction =
                UtahTransaction.CreateTransaction(myResourceManager.GetString("PasteUndo"), transactionHost))
            {
                try
                {
                    // The default row is not an existing row to overwrite, so it is left out of
                    // the count.
                    var cntRows = area.RowIdentifiers.Length;
                    if (isDefaultRow)
                    {
                        cntRows--;
                    }

                    if (cntRows > 0)
                    {
                        for (var k = 0; k < cntRows; k++)
                        {
                            if (k >= pointList.Length)
                            {
                                break;
                            }

                            // Each value goes into its own single-cell area; the row identifier
                            // first passes through CheckForDefaultRowForPaste.
                            var rowIdent = CheckForDefaultRowForPaste(area.RowIdentifiers[k]);
                            for (var j = 0; j < columnIdentifiers.Length; j++)
                            {
                                var columnIdent = columnIdentifiers[j];
                                var copiedItem = pointList[k][j];
                                var descItem = new AreaDescription(new[] { columnIdent }, new[] { rowIdent });
                                PasteStringInArea(grid, copiedItem, descItem);
                            }
                        }
                    }

                    if (success)
                    {
                        // Remaining points are appended when the area ends in the default row or
                        // its rows match the grid's RowCellAssoc count; with at least as many rows
                        // as points the loop adds nothing. Example: r1 plus the default row with 3
                        // points overwrites r1 with point 0 and adds points 1 and 2 at the bottom.
                        if (isDefaultRow ||
                            cntRows >= pointList.Length ||
                            cntRows == ((ViewData)grid.GridData).RowCellAssoc.Count)
                        {
                            var body = (BodyData)grid.GridData;
                            for (var k = cntRows; k < pointList.Length; k++)
                            {
                                if (k >= pointList.Length)
                                {
                                    break;
                                }

                                // New rows take the first value as X and the second as Y, whatever
                                // the column order; a point whose values do not parse is skipped.
                                if (int.TryParse(pointList[k][0], out var item1) &&
                                    int.TryParse(pointList[k][1], out var item2))
                                {
                                    body.AddRowToBottom(new Point(item1, item2));
                                }
                            }
                        }
                    }
                }
                catch (Exception)
                {
                    // Any exception, including a failed cast of grid.GridData, makes the
                    // transaction finish with false and the method return false.
                    success = false;
                }

                UtahTransaction.FinishUtahTransaction(writableTransaction, success);
            }

            return success;
        }

        #endregion

        #region helper methods

        /// <summary>
        /// Tests only for the CSV clipboard format, not for its content.
        /// </summary>
        protected bool IsCommaSeparatedValue(IDataObject dataObject)
        {
            return dataObject.GetDataPresent(DataFormats.CommaSeparatedValue);
        }


        /// <summary>
        /// True when every identifier equals a public property name of UIPoint; an empty array
        /// gives true, but callers reject that case first.
        /// </summary>
        private bool IsMyPointGrid(string[] columnIdentifiers)
        {
            var propertyInfos = typeof(UIPoint).GetProperties();
            foreach (var item in columnIdentifiers)
            {
                if (!propertyInfos.Any(x => x.Name == item))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Checks one cell by resolving the property descriptor and referring object of a
        /// single-cell area and asking CanPasteTextInProperty about the text.
        /// </summary>
        private bool CSVCanPasteTextInBodyCell(IGrid grid,
            string columnIdent,
            object rowIdent,
            string copiedItem)
        {
            var area = new AreaDescription(new[] { columnIdent }, new[] { rowIdent });
            var propertyDescriptor = GetPropertyDescriptor(grid, area);
            var referringObject = GetReferringObject(grid, area);

            return CanPasteTextInProperty(propertyDescriptor, referringObject, copiedItem);
        }

        #region CSV helper

        /// <summary>
        /// Returns null unless the CSV data is a MemoryStream whose lines each hold exactly two
        /// integers; one bad line rejects the whole payload. Example: "10,20\r\n30, 40\r\n\0"
        /// yields [["10","20"],["30"," 40"]].
        /// </summary>
        private string[][] GetPointListFromCSV(IDataObject dataObject)
        {
            if (dataObject.GetData(DataFormats.CommaSeparatedValue) is not MemoryStream ms)
            {
                return null;
            }

            var bytes = ms.ToArray();
            // Decoded with Encoding.Default, so characters outside ASCII depend on the system's
            // default encoding.
            var str = Encoding.Default.GetString(bytes);
            if (string.IsNullOrWhiteSpace(str))
            {
                return null;
            }

            // Splitting on CRLF with empty entries removed drops blank lines; lines separated only
            // by LF stay in one row.
            var rows = str.Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
            if (rows.Length == 0)
            {
                return null;
            }

            // A last line made of a single NUL character, which clipboard text may end with, is
            // not parsed as a point; if it is the only line, an empty array results and callers
            // reject it as having no points.
            var end = rows.Last() == "\0" ? 1 : 0;
            var cnt = rows.Length - end;
            var pointList = new string[cnt][];
            try
            {
                for (var rowIdx = 0; rowIdx < cnt; rowIdx++)
                {
                    // Only the whole line is trimmed; single values keep inner spaces, which
                    // int.TryParse accepts.
                    var items = rows[rowIdx].Trim().Split(',');
                    //Only 2dim are allowed.
                    if (items.Length != 2)
                    {
                        return null;
                    }

                    pointList[rowIdx] = new string[items.Length];
                    for (var colmIdx = 0; colmIdx < items.Length; colmIdx++)
                    {
                        if (!VerifyCornerPoint(items[colmIdx]))
                        {
                            return null;
                        }

                        pointList[rowIdx][colmIdx] = items[colmIdx];
                    }
                }
            }
            catch (Exception)
            {
                return null;
            }

            return pointList;
        }

        /// <summary>
        /// Prefers data carried in the command arguments and falls back to the clipboard.
        /// </summary>
        private IDataObject GetDataObject(CommandArgs args)
        {
            return GetDataObjectFromCommandArgs(args) ?? FormatterService.GetClipboardData();
        }

        /// <summary>
        /// A coordinate is valid only when it parses as an Int32, so fractions and values outside
        /// that range are rejected.
        /// </summary>
        private bool VerifyCornerPoint(string item)
        {
            return int.TryParse(item, out _);
        }

        #endregion

        #endregion
    }
}
