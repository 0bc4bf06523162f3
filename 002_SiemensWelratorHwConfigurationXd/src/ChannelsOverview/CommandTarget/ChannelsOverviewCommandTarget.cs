/*
 * Routes the channels overview grid's Copy, Paste and AutoFill commands. IsResponsible,
 * UpdateCommandUI and GetUndoBehavior accept the same three command IDs, and Execute dispatches
 * them. Copy and paste both turn the grid's current selection into de-duplicated row and column
 * identifier lists. Copy then writes the property values of the selected rows into a text grid
 * formatter that is placed on the clipboard. Paste reads a text grid formatter from the clipboard
 * and writes its cells into writable properties of the selected rows. AutoFill passes its
 * arguments straight to the channels overview controller, and the grid, working context and
 * controller are fixed at construction.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.ClipboardService;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.ChannelsOverview.Interfaces;
using Siemens.Automation.UI.Controls.Grid;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.ChannelsOverview.CommandTarget
{
    internal class ChannelsOverviewCommandTarget : ICommandTarget
    {
        /// <summary>
        /// Source of the selection read by both copy and paste.
        /// </summary>
        private Grid m_BrowsableGrid;
        /// <summary>
        /// Working context used to create the clipboard utilities; when it is null, copy and paste
        /// return without doing anything.
        /// </summary>
        private IWorkingContext m_ViewWorkingContext;
        /// <summary>
        /// Receives AutoFill requests and decides, during paste, whether a text is acceptable for a
        /// property.
        /// </summary>
        private IChannelsOverviewController m_ChannelsOverviewController;
        internal ChannelsOverviewCommandTarget(Grid browsableGrid, IWorkingContext viewWorkingContext, IChannelsOverviewController channelsOverviewController)
        {
            m_BrowsableGrid = browsableGrid;
            m_ViewWorkingContext = viewWorkingContext;
            m_ChannelsOverviewController=channelsOverviewController;
        }

        /// <summary>
        /// Determines whether the target is responsible for handling the specified command.
        /// </summary>
        /// <param name="command">The Command.</param>
        /// <returns>
        /// true, the command is known.
        /// false, the command is not reconized.
        /// </returns>
        public bool IsResponsible(ICommand command)
        {
            // A null command is reported as not handled rather than throwing.
            if (command == null)
            {
                return false;
            }

            // The IDs are matched exactly and case-sensitively, so any other ID, including other
            // Common.* commands, is left to other targets.
            switch (command.CommandID)
            {
                case "Common.Copy":
                case "Common.Paste":
                case "AutoFill":
                    return true;

                default:
                    return false;
            }
        }
        /// <summary>
        /// Updates the UI.
        /// </summary>
        /// <param name="command">The Command.</param>
        /// <param name="updateUi">updateUi is responsible to act as the callback to update the command UI.</param>
        /// <returns>
        /// true, when the UI has been updateted.
        /// false, the command is not handled.
        /// </returns>
        public bool UpdateCommandUI(ICommand command, ICommandUIUpdate updateUi)
        {
            if (command == null || updateUi == null)
            {
                return false;
            }

            switch (command.CommandID)
            {
                case "Common.Copy":
                case "Common.Paste":
                case "AutoFill":
                    // The commands are enabled without looking at the selection. Copy with nothing
                    // selected still publishes an empty formatter, and paste with nothing selected
                    // changes nothing.
                    updateUi.Enabled = true;
                    return true;
                default:
                    return false;
            }
        }
        /// <summary>
        /// Executes the specified command for command execution group.
        /// </summary>
        /// <param name="command">The Command.</param>
        /// <returns>
        /// CommandResult as a result of the execution.
        /// </returns>
        public CommandResult Execute(ICommand command)
        {

            // The switch below has no default branch, so a non-null command with an unknown ID
            // comes back as Undefined, not UnknownCommand.
            CommandResult result = new CommandResult(CommandReturnCodes.Undefined, null);

            if (command == null)
            {
                result.ReturnCode = CommandReturnCodes.UnknownCommand;
                return result;
            }

            switch (command.CommandID)
            {
                case "Common.Copy":
                    // Passing true puts the formatter into no-snapshot mode before the clipboard
                    // data is set.
                    ProcessCopyRequest(true);
                    result.ReturnCode = CommandReturnCodes.Ok;
                    break;
                case "Common.Paste":
                    ProcessPasteRequest();
                    result.ReturnCode = CommandReturnCodes.Ok;
                    break;
                case "AutoFill":
                    // The arguments must hold the keys Source, Target and ColumnNames with List
                    // values; the direct casts give no fallback for other types.
                    List<IBrowsable> sourceBrowsable = (List<IBrowsable>)command.Arguments["Source"];
                    List<IBrowsable> targetBrowsable= (List<IBrowsable>)command.Arguments["Target"];
                    List<string> columnNames= (List<string>)command.Arguments["ColumnNames"];
                    // The controller does all of the filling work; this target only unpacks the
                    // arguments.
                    m_ChannelsOverviewController.SetChannels(sourceBrowsable, targetBrowsable, columnNames);
                    result.ReturnCode = CommandReturnCodes.Ok;
                    break;
            }
            return result;
        }
        /// <summary>
        /// Gets the undo behavior for the command underlying.
        /// </summary>
        /// <param name="command">The Command.</param>
        /// <returns>
        /// TargetUndoBehavior.
        /// </returns>
        public TargetUndoBehavior GetUndoBehavior(ICommand command)
        {
            if (command == null)
            {
                return TargetUndoBehavior.NotUndoable;
            }

            switch (command.CommandID)
            {
                case "Common.Copy":
                case "Common.Paste":
                case "AutoFill":
                    // The same three commands are reported as undoable; everything else, including
                    // null, is not undoable.
                    return TargetUndoBehavior.Undoable;
            }

            return TargetUndoBehavior.NotUndoable;
        }

        /// <summary>
        /// Gets the Command macro.
        /// </summary>
        /// <param name="command">The Command.</param>
        /// <returns>
        /// String representation to be recorded in the macro recording
        /// </returns>
        public string CreateMacro(ICommand command)
        {
            // Nothing is recorded for macros for any command.
            return string.Empty;
        }

        /// <summary>
        /// Provides simple, detailed descrption and tooltip text for the command to be shown in the UI(changing of command state).
        /// </summary>
        /// <param name="command">The Command.</param>
        /// <param name="simpleDescription">Command description to be shown like the message in the output window.</param>
        /// <param name="detailedDescription">Command description.</param>
        /// <param name="tooltipText">Command tooltip for the menu items.</param>
        public void GetDescription(ICommand command, out MultiLanguageString simpleDescription, out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText)
        {
            // Every out parameter is assigned first, so the null-command path and unknown IDs
            // return empty texts.
            simpleDescription = new MultiLanguageString(string.Empty);
            detailedDescription = new MultiLanguageString(string.Empty);
            tooltipText = new MultiLanguageString(string.Empty);
            if (command == null)
            {
                return;
            }

            switch (command.CommandID)
            {
                case "Common.Copy":

                    // The resource key equals the command ID. Only the simple description is
                    // filled; the detailed description and tooltip stay empty.
                    simpleDescription = new MultiLanguageString("Common.Copy", typeof(Resources.ChannelsOverviewResource)).ToString();
                    break;
                case "Common.Paste":
                    simpleDescription = new MultiLanguageString("Common.Paste", typeof(Resources.ChannelsOverviewResource)).ToString();
                    break;
                case "AutoFill":
                    simpleDescription = new MultiLanguageString("AutoFill", typeof(Resources.ChannelsOverviewResource)).ToString();
                    break;
            }
        }
        /// <summary>
        /// /// Method to perform copy operation for channel overview.
        /// </summary>
        /// <param name="isCommadTransaction"></param>
        private void ProcessCopyRequest( bool isCommadTransaction)
        {
            if (m_ViewWorkingContext == null)
            {
                return;
            }
            // Copy the selected cells to the clipboard.
            using (IClipboardUtility src = ClipboardUtility.CreateSourceSiteUtility(m_ViewWorkingContext))
            {
                // Without a formatter, or without a writable text grid formatter below, the
                // clipboard is left untouched.
                if (src.Formatter == null)
                {
                    return;
                }
                ITextGridFormatter txtFormatter = src.FormatterCache.GetWritableFormatter(typeof(ITextGridFormatter)) as ITextGridFormatter;
                if (txtFormatter == null)
                {
                    return;
                }
                // The formatter must be filled before the data object is handed to the clipboard
                // service below.
                PerformCopyToClipboardOperation(txtFormatter, this.m_BrowsableGrid.Body.SelectionManager.Selection);
                if (isCommadTransaction)
                {
                    ((IIndependentFormatterConfiguration)src.Formatter).SetNoSnapshotMode();
                }
                // Publishes the data object only after the formatter has been filled and, for
                // command transactions, switched to no-snapshot mode.
                src.ClipboardService.SetClipboardData(src.DataObject);
            }
        }
        /// <summary>
        /// Method to perform copy operation for channel overview.
        /// </summary>
        /// <param name="formatter"></param>
        /// <param name="selection"></param>
        private void PerformCopyToClipboardOperation(ITextGridFormatter formatter, Selection selection)
        {
            // rowIndex counts only the IBrowsable rows, so the formatter rows stay contiguous even
            // when some row identifiers are dropped.
            int rowIndex = 0;

            List<object> rowIdentList;
            List<string> colIdentList;

            GetRowandColumnIdentifiers(selection, out rowIdentList, out colIdentList);
            IBrowsable[] selectedElements = rowIdentList.OfType<IBrowsable>().ToArray();
            // The formatter has one row per selected browsable row, in order of first appearance
            // in the selection.
            formatter.RowCount = selectedElements.Length;
            int columnIndex = 0;

            for (int i = 0; i < selectedElements.Length; i++)
            {
                // Wont Support BrowsableList and Other mdd object.  In case if we need to support;need to add IBrowsableProperty also
                IPropertyContainer browsable = selectedElements[i] as IPropertyContainer;

                // The column count follows each row's property count, so rows of different widths
                // leave the count of the last differing row in place.
                if (formatter.ColumnCount != browsable.Properties.Count)
                {
                    formatter.ColumnCount = browsable.Properties.Count;
                }

                columnIndex = 0;
                // Clipboard columns mirror the row's property order, not the selection order. For
                // example, with properties Name and Mode and only Mode selected, column 0 stays
                // unset and column 1 gets Mode's value, while the width stays 2.
                for (int columnCountIndex = 0; columnCountIndex < browsable.Properties.Count; columnCountIndex++)
                {
                    foreach (string identifier in colIdentList)
                    {
                        // The match is a substring test on the property name, so a property such
                        // as "Mode[2]" is matched by the identifier "Mode" and the value is read
                        // by that identifier.
                        if (string.IsNullOrEmpty(identifier)==false && browsable.Properties[columnCountIndex].Contains(identifier))
                        {
                            IPropertyAdapter propertyAdapter = browsable[identifier];
                            if (propertyAdapter != null)
                            {
                                // Values are written as their ToString text, which paste later
                                // converts back.
                                string propertyValue = propertyAdapter.PropertyValue.ToString();
                                formatter.SetTextAt(rowIndex, columnIndex, propertyValue);
                            }
                        }
                    }
                    // Advances once per property, whether or not a column matched, so positions
                    // stay aligned with the property order that paste relies on.
                    columnIndex++;
                }
                rowIndex++;
            }
        }
        /// <summary>
        /// Method to perform paste operation for channel overview.
        /// </summary>
        private void ProcessPasteRequest()
        {
            if (m_ViewWorkingContext == null)
            {
                return;
            }
            List<object> rowIdentList;
            List<string> colIdentList;

            // Paste the clipboard content to the selected cells.
            using (IClipboardUtility src = ClipboardUtility.CreateDestinationSiteUtility(m_ViewWorkingContext))
            {
                // Paste needs a text grid formatter in the clipboard data; any other clipboard
                // content is ignored.
                ITextGridFormatter txtFormatter = src.FormatterCache.GetReadOnlyFormatter(typeof(ITextGridFormatter)) as ITextGridFormatter;
                if (txtFormatter == null)
                {
                    return;
                }
                GetRowandColumnIdentifiers(this.m_BrowsableGrid.Body.SelectionManager.Selection, out rowIdentList, out colIdentList);
                IBrowsable[] selectedElements = rowIdentList.OfType<IBrowsable>().ToArray();

                // rowIndx is the clipboard row to paste next. selectedElementsCount is one more
                // than the number of clipboard rows used since the last restart.
                int rowIndx = 0;
                int selectedElementsCount = 1;
                for (int i = 0; i < selectedElements.Length; i++)
                {
                    // The clipboard block restarts from row 0 only when the selected row count is
                    // a whole multiple of the clipboard rows and every clipboard row has been
                    // used. For example, with 2 clipboard rows and 4 selected rows, the pasted
                    // rows are 0, 1, 0, 1. With 3 selected rows the condition fails at the third
                    // row, which is then left unchanged.
                    if (selectedElements.Length >= txtFormatter.RowCount && txtFormatter.RowCount != 0 && selectedElements.Length % txtFormatter.RowCount == 0 && txtFormatter.RowCount < selectedElementsCount)
                    {
                        selectedElementsCount = 1;
                        rowIndx = 0;
                    }
                    // When the clipboard rows are used up and no restart happened, the remaining
                    // selected rows are skipped. When the clipboard holds more rows than are
                    // selected, the extra clipboard rows are ignored.
                    if (txtFormatter.RowCount >= selectedElementsCount)
                    {
                        IPropertyContainer propertyContainer = selectedElements[i] as IPropertyContainer;
                        // A row is written only when its property count equals the clipboard
                        // column count. The counters below still advance, so later rows stay
                        // paired with their clipboard rows.
                        if (txtFormatter.ColumnCount == propertyContainer.Properties.Count)
                        {
                            UpdatecellData(txtFormatter, propertyContainer, colIdentList, rowIndx);
                        }
                        selectedElementsCount++;
                        rowIndx++;
                    }
                }
            }
        }
        /// <summary>
        /// Method to handle row and column selection
        /// </summary>
        /// <param name="selection"></param>
        /// <param name="rowIdentList"></param>
        /// <param name="colIdentList"></param>
        private void GetRowandColumnIdentifiers(Selection selection, out List<object> rowIdentList, out List<string> colIdentList)
        {
            // Fresh lists are built on each call, ordered by first appearance across the selection
            // areas.
            rowIdentList = new List<object>();
            colIdentList = new List<string>();
            foreach (AreaDescription areaDesc in selection.SelectionAreaList)
            {
                object[] rowIdentifiers = (object[])areaDesc.RowIdentifiers;
                foreach (object rowIdentifier in rowIdentifiers)
                {
                    // Contains uses Equals, so a row or column covered by several selection areas
                    // appears only once.
                    if (!rowIdentList.Contains(rowIdentifier))
                    {
                        rowIdentList.Add(rowIdentifier);
                    }
                }
                foreach (string identifier in areaDesc.ColumnIdentifiers)
                {
                    if (!colIdentList.Contains(identifier))
                    {
                        colIdentList.Add(identifier);
                    }
                }
            }
        }
        /// <summary>
        /// Method to update the  found property adapters with the values from clipboard
        /// </summary>
        /// <param name="formatter"></param>
        /// <param name="propertyContainer"></param>
        /// <param name="colIdentList"></param>
        /// <param name="rowIndex"></param>
        private void UpdatecellData(ITextGridFormatter formatter, IPropertyContainer propertyContainer, List<string> colIdentList, int rowIndex)
        {
            if (propertyContainer != null)
            {
                int columnIndex = 0;
                // columnIndex walks the properties in the same order that copy used to lay out the
                // columns.
                foreach (string property in propertyContainer.Properties)
                {
                    //Check for the enum value index.As we are only intresting in back ground name.
                    string identifier = property.IndexOf("[") > 0 ? property.Remove(property.IndexOf("[")) : property;

                    // Only columns that are part of the current selection are pasted; other cells
                    // in the clipboard row are skipped.
                    if (colIdentList.Contains(identifier))
                    {
                        string textAtRowColumnIndex = formatter.GetTextAt(rowIndex, columnIndex);
                        IPropertyAdapter propertyAdapter = propertyContainer[identifier]; 
                        // Empty cells, read-only properties and texts that the controller's
                        // CheckEnumarator rejects leave the property unchanged.
                        if (propertyAdapter != null 
                            && (string.IsNullOrEmpty(textAtRowColumnIndex)==false)
                            && (propertyAdapter.ReadOnly == false) 
                            && m_ChannelsOverviewController.CheckEnumarator(propertyAdapter, textAtRowColumnIndex))
                        {
                            // The converter is chosen from the property's own type, so the text is
                            // converted into that type, for example "12" into an Int32 value.
                            TypeConverter typeConverter = TypeDescriptor.GetConverter(propertyAdapter.PropertyType);
                            if( propertyAdapter.PropertyType != typeof(string))
                            {
                                double intValue = 0;
                                bool isbool = false;
                                // A non-string property is set only when the text parses as a
                                // double or a bool, and then the original text, not the parsed
                                // number, is converted. Text that is neither, such as a plain
                                // word, leaves the value unchanged.
                                if (Double.TryParse(textAtRowColumnIndex, out intValue) == true)
                                {
                                    propertyAdapter.PropertyValue = typeConverter.ConvertFrom(textAtRowColumnIndex);
                                }
                                else if (bool.TryParse(textAtRowColumnIndex, out isbool) == true)
                                {
                                    propertyAdapter.PropertyValue = typeConverter.ConvertFrom(textAtRowColumnIndex);
                                }
                            }
                            else
                            {
                                // String properties take the converted text without any parse
                                // check.
                                propertyAdapter.PropertyValue = typeConverter.ConvertFrom(textAtRowColumnIndex);
                            }
                        }
                    }
                    // Advances for every property, selected or not, keeping the clipboard column
                    // aligned with the property position.
                    columnIndex++;
                }
            }
        }
    }
}
