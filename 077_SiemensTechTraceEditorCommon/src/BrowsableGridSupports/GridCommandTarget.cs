/*
 * Command target for a grid that handles Delete, Rename, Copy, Paste and Cut on the grid body
 * itself and forwards every other command to an optional external target. Before its own handling,
 * Execute, GetDescription and UpdateCommandUI test whether the body selection consists only of
 * complete rows; if so and an external target exists, the whole request goes to that target
 * instead. Row deletion runs a DeleteObject command on a command processor loaded from the working
 * context's DLC manager and unloaded afterwards. Single cell deletion and renaming open the cell
 * editor. Copy and paste go through the textual copy/paste handler taken from the grid's services
 * and a clipboard utility that is disposed after each use.
 */
using System;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.ClipboardService;
using Siemens.Automation.FrameApplication.BrowsableGridSupport.CopyPaste;
using Siemens.Automation.UI.Controls.Grid;

namespace Siemens.TechTrace.Editor.Common.BrowsableGridSupports
{
    public class GridCommandTarget : ICommandTarget
    {
        #region fields

        private readonly Grid m_GridControl;
        /// <summary>
        /// Body part of the grid; supplies the selection, the reference cell and cell editing for
        /// every command.
        /// </summary>
        private readonly IGrid m_BodyGrid;
        private readonly IWorkingContext m_WorkingContext;
        /// <summary>
        /// May be null; then only the five grid commands are handled and everything else is
        /// reported as unsuccessful, not responsible or not updated.
        /// </summary>
        private readonly ICommandTarget m_ExternalCommandTarget;
        private const string s_CopyCommand = "Common.Copy";
        private const string s_PasteCommand = "Common.Paste";
        private const string s_CutCommand = "Common.Cut";
        private const string s_DeleteCommand = "Application.Delete";
        private const string s_RenameCommand = "Application.Rename";
        /// <summary>
        /// Property name of the cell for which Delete, Rename and Paste are always disabled in
        /// UpdateCommandUI.
        /// </summary>
        private const string s_DisplayFormat = "DisplayFormat";

        #endregion fields

        /// <summary>
        /// Throws when workingContext or grid is null; the external target is optional.
        /// </summary>
        public GridCommandTarget(IWorkingContext workingContext, Grid grid, ICommandTarget externalCommandTarget = null)
        {
            ExceptionHelper.ThrowIfNull(workingContext, "workingContext");
            ExceptionHelper.ThrowIfNull(grid, "grid");

            m_WorkingContext = workingContext;
            m_ExternalCommandTarget = externalCommandTarget;
            m_GridControl = grid;
            m_BodyGrid = m_GridControl.Body;
        }

        #region ICommandTarget

        string ICommandTarget.CreateMacro(ICommand command)
        {
            return null;
        }

        /// <summary>
        /// Full-row selections with an external target are forwarded as a whole, whatever the
        /// command ID; otherwise the switch below handles the grid commands, and any path that
        /// breaks without setting a result returns Unsuccessful.
        /// </summary>
        CommandResult ICommandTarget.Execute(ICommand command)
        {
            //Extra preceding check is needed due to genspec split between command execution context and command body execution. SPN-16164
            if (IsOnlyCompleteRowSelection(m_BodyGrid.SelectionManager.Selection, m_BodyGrid.Columns) && m_ExternalCommandTarget != null)
            {
                return m_ExternalCommandTarget.Execute(command);
            }

            // Returned, for example, for Delete on a cell without a property adapter, Rename
            // without a reference cell, or an unknown command with no external target.
            var result = new CommandResult(CommandReturnCodes.Unsuccessful);
            Cell referenceCell = m_BodyGrid.ReferenceCell;
            switch (command.CommandID)
            {
                case s_DeleteCommand:
                    // A full-row selection reaching this point means no external target exists,
                    // because the first check would otherwise have forwarded the command.
                    if (IsOnlyCompleteRowSelection(m_BodyGrid.SelectionManager.Selection, m_BodyGrid.Columns))
                    {
                        // The processor is unloaded in the finally block, so it is released even
                        // when CreateCommand or Execute throws.
                        ICommandProcessor commandProcessor = BusinessLogicHelper.LoadDlc<ICommandProcessor>(m_WorkingContext.DlcManager, DlcServiceId.CommandProcessor, true);
                        try
                        {
                            // The objects of the incoming command become the objects of the
                            // DeleteObject command.
                            ICommand deleteObjectCommand = commandProcessor.CreateCommand(Command.DeleteObject, command.CommandObjects);
                            return commandProcessor.Execute(deleteObjectCommand).CommandResult;
                        }
                        finally
                        {
                            m_WorkingContext.DlcManager.Unload(commandProcessor);
                        }
                    }
                    else
                    {
                        // If the reference cell, its data, content or adapter is missing, nothing
                        // is done and the default Unsuccessful result is returned after the
                        // switch.
                        IPropertyAdapter propertyAdapter = referenceCell?.CellData?.Content?.PropertyAdapter;
                        if (propertyAdapter != null)
                        {
                            if (propertyAdapter.ReadOnly)
                            {
                                return result;
                            }
                            else
                            {
                                // Opening the editor with all text selected and a Backspace
                                // character clears the cell through the normal editing path;
                                // Successful only means editing was started.
                                m_BodyGrid.EditCell(referenceCell.AssociatedColumn.Identifier, referenceCell.AssociatedRow.Identifier, EditModes.SelectAll, (char)System.Windows.Forms.Keys.Back);
                                return new CommandResult(CommandReturnCodes.Successful);
                            }
                        }
                    }
                    break;

                case s_CopyCommand:
                    return DoCopy();

                case s_PasteCommand:
                    return DoPaste();

                case s_CutCommand:
                    // Cut is reported as NotSupported, matching UpdateCommandUI, which always
                    // disables it.
                    return new CommandResult(CommandReturnCodes.NotSupported);

                case s_RenameCommand:
                {
                    // Rename only opens the editor with the text selected; the new value is
                    // committed later by the grid.
                    if (referenceCell != null)
                    {
                        m_BodyGrid.EditCell(referenceCell.AssociatedColumn.Identifier, referenceCell.AssociatedRow.Identifier, EditModes.SelectAll);
                        result = new CommandResult(CommandReturnCodes.Successful);
                    }
                    break;
                }
                default:
                {
                    // Unknown commands keep the Unsuccessful result when there is no external
                    // target.
                    if (m_ExternalCommandTarget != null)
                    {
                        result = m_ExternalCommandTarget.Execute(command);
                    }
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// The outputs are set to empty first so they are assigned on every path; the grid's own
        /// five commands get no description unless the full-row check handed them to the external
        /// target, while all other commands take the external target's texts when one exists.
        /// </summary>
        void ICommandTarget.GetDescription(ICommand command, out MultiLanguageString simpleDescription, out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText)
        {
            simpleDescription = (MultiLanguageString)string.Empty;
            detailedDescription = (MultiLanguageString)string.Empty;
            tooltipText = (MultiLanguageString)string.Empty;

            //Extra preceding check is needed due to genspec split between command execution context and command body execution. SPN-16164
            if (IsOnlyCompleteRowSelection(m_BodyGrid.SelectionManager.Selection, m_BodyGrid.Columns) && m_ExternalCommandTarget != null)
            {
                m_ExternalCommandTarget.GetDescription(command, out simpleDescription, out detailedDescription, out tooltipText);
            }

            switch (command.CommandID)
            {
                case s_RenameCommand:
                case s_DeleteCommand:
                case s_CopyCommand:
                case s_PasteCommand:
                case s_CutCommand:
                    break;
                default:
                    m_ExternalCommandTarget?.GetDescription(command, out simpleDescription, out detailedDescription, out tooltipText);
                    break;
            }
        }

        /// <summary>
        /// The grid's own commands are not undoable unless a full-row selection sends them to the
        /// external target; every other command takes the external target's behavior, or
        /// NotUndoable when there is none.
        /// </summary>
        TargetUndoBehavior ICommandTarget.GetUndoBehavior(ICommand command)
        {
            if (command.CommandID == s_RenameCommand || command.CommandID == s_DeleteCommand || command.CommandID == s_CopyCommand || command.CommandID == s_PasteCommand || command.CommandID == s_CutCommand)
            {
                //Extra preceding check is needed due to genspec split between command execution context and command body execution. SPN-16164
                if (!IsOnlyCompleteRowSelection(m_BodyGrid.SelectionManager.Selection, m_BodyGrid.Columns) || m_ExternalCommandTarget == null)
                {
                    return TargetUndoBehavior.NotUndoable;
                }
            }

            return m_ExternalCommandTarget?.GetUndoBehavior(command) ?? TargetUndoBehavior.NotUndoable;
        }

        /// <summary>
        /// Claims the five grid commands unless a full-row selection with an external target
        /// exists; in that case, and for all other commands, the external target decides, and
        /// without one the answer is false.
        /// </summary>
        bool ICommandTarget.IsResponsible(ICommand command)
        {
            if (command.CommandID == s_RenameCommand || command.CommandID == s_DeleteCommand || command.CommandID == s_CopyCommand || command.CommandID == s_PasteCommand || command.CommandID == s_CutCommand)
            {
                //Extra preceding check is needed due to genspec split between command execution context and command body execution. SPN-16164
                if (!IsOnlyCompleteRowSelection(m_BodyGrid.SelectionManager.Selection, m_BodyGrid.Columns) || m_ExternalCommandTarget == null)
                {
                    return true;
                }
            }

            return (m_ExternalCommandTarget?.IsResponsible(command) ?? false);
        }

        /// <summary>
        /// Returns true when the enabled state was set here, and false for an unknown command when
        /// no external target exists.
        /// </summary>
        bool ICommandTarget.UpdateCommandUI(ICommand command, ICommandUIUpdate updateUi)
        {
            //Extra preceding check is needed due to genspec split between command execution context and command body execution. SPN-16164
            if (IsOnlyCompleteRowSelection(m_BodyGrid.SelectionManager.Selection, m_BodyGrid.Columns) && m_ExternalCommandTarget != null)
            {
                return m_ExternalCommandTarget.UpdateCommandUI(command, updateUi);
            }

            // Both values are null when there is no reference cell, which leaves Delete and Rename
            // disabled below.
            CellDescription cellData = m_BodyGrid.ReferenceCell?.CellData;
            IPropertyAdapter propertyAdapter = cellData?.Content?.PropertyAdapter;

            switch (command.CommandID)
            {
                case s_DeleteCommand:
                    if (IsOnlyCompleteRowSelection(m_BodyGrid.SelectionManager.Selection, m_BodyGrid.Columns))
                    {
                        var commandProcessor = BusinessLogicHelper.LoadDlc<ICommandProcessor>(m_WorkingContext.DlcManager, DlcServiceId.CommandProcessor, true);
                        try
                        {
                            ICommand deleteObjectCommand = commandProcessor.CreateCommand(Command.DeleteObject, command.CommandObjects);
                            // For complete rows the enabled state comes entirely from the command
                            // processor's handling of DeleteObject.
                            commandProcessor.UpdateUI(updateUi, deleteObjectCommand);
                        }
                        finally
                        {
                            m_WorkingContext.DlcManager.Unload(commandProcessor);
                        }
                    }
                    else
                    {
                        if (propertyAdapter != null && propertyAdapter.PropertyName.Equals(s_DisplayFormat))
                        {
                            updateUi.Enabled = false;
                        }
                        else
                        {
                            // Enabled only for a writable adapter whose value is neither null nor
                            // an empty string; a non-string value is not equal to string.Empty and
                            // therefore counts as non-empty.
                            updateUi.Enabled = propertyAdapter != null && !propertyAdapter.ReadOnly && !(propertyAdapter.PropertyValue ?? string.Empty).Equals(string.Empty);
                        }
                    }
                    break;

                case s_RenameCommand:
                    //UpdateCommandUI of tab page always disable the Rename command in BrowserGridView framework. So we should override the UpdateCommandUI in this case. 
                    //Disable rename for display format,but enable it for other attributes
                    if (propertyAdapter != null && propertyAdapter.PropertyName.Equals(s_DisplayFormat))
                    {
                        updateUi.Enabled = false;
                    }
                    else
                    {
                        // Uses the same rule as single cell deletion: writable adapter with a
                        // value that is not null or empty.
                        updateUi.Enabled = propertyAdapter != null && !propertyAdapter.ReadOnly && !(propertyAdapter.PropertyValue ?? string.Empty).Equals(string.Empty);
                    }
                    break;

                case s_CopyCommand:
                    updateUi.Enabled = CanCopyTextual();
                    break;

                case s_PasteCommand:
                {
                    // The destination utility is disposed straight after the check, so a later
                    // paste creates a new one.
                    var utility = ClipboardUtility.CreateDestinationSiteUtility(m_WorkingContext);
                    using (utility)
                    {
                        updateUi.Enabled = CanPasteTextual(utility);
                    }

                    //Always disable pasting textual data on display format!!
                    if (propertyAdapter != null && propertyAdapter.PropertyName.Equals(s_DisplayFormat))
                    {
                        updateUi.Enabled = false;
                    }
                    break;
                }
                case s_CutCommand:
                    updateUi.Enabled = false;
                    break;

                default:
                    if (m_ExternalCommandTarget != null)
                    {
                        return m_ExternalCommandTarget.UpdateCommandUI(command, updateUi);
                    }
                    // False tells the caller this target did not update the UI for the command.
                    return false;
            }

            // True for every command handled by the switch, whether enabled or disabled.
            return true;
        }

        #endregion ICommandTarget

        /// <summary>
        /// Returns false when the selection or the columns are null, and true for an empty
        /// selection because the loop never runs. An area whose columns count as a full row passes
        /// at once; otherwise each of its rows must appear in some area with full-row columns. For
        /// example, a cell in row 3 plus a full-row area covering rows 3 and 4 gives true; if the
        /// partial area also held row 5, the result is false.
        /// </summary>
        private static bool IsOnlyCompleteRowSelection(Selection selection, IColumnAccess gridColumns)
        {
            if (selection == null || gridColumns == null)
            {
                return false;
            }

            foreach (AreaDescription areaDescription in selection)
            {
                if (selection.CheckRowSelected(areaDescription.ColumnIdentifiers, gridColumns))
                {
                    continue;
                }

                foreach (Object rowIdentifier in areaDescription.RowIdentifiers)
                {
                    bool rowIdentifierFound = false;
                    // A null row identifier is never found, so it makes the whole check false.
                    if (rowIdentifier != null)
                    {
                        foreach (AreaDescription selectionEntry in selection)
                        {
                            if (selectionEntry != null && selectionEntry.ContainsRowIdentifier(rowIdentifier) && selection.CheckRowSelected(selectionEntry.ColumnIdentifiers, gridColumns))
                            {
                                rowIdentifierFound = true;
                                break;
                            }
                        }
                    }

                    if (!rowIdentifierFound)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        #region copy & paste support

        /// <summary>
        /// The source-site clipboard utility is created per copy and disposed after CopyTextual
        /// returns.
        /// </summary>
        private CommandResult DoCopy()
        {
            var utility = ClipboardUtility.CreateSourceSiteUtility(m_WorkingContext);
            using (utility)
            {
                // The formatted data goes on the clipboard only when copying succeeded.
                return CopyTextual(utility);
            }
        }

        /// <summary>
        /// The handler fills the utility's formatter cache; on failure it shows its own message box
        /// and the result is Unsuccessful, on success the cache is detached and its contents are
        /// handed to the clipboard service.
        /// </summary>
        private CommandResult CopyTextual(IClipboardUtility clipboardUtility)
        {
            ExceptionHelper.ThrowIfNull(clipboardUtility, nameof(clipboardUtility));

            // The handler is looked up through the grid's services each time and used without a
            // null check.
            IBrowsableGridTextualCopyPasteHandler handler = ServiceProviderHelper.AccessService<IBrowsableGridTextualCopyPasteHandler>(m_GridControl);

            var linesCopied = handler.ProvideCopyData(clipboardUtility.FormatterCache);
            if (!linesCopied)
            {
                handler.ShowCannotProvideCopyDataMessageBox();
            }
            else
            {
                clipboardUtility.ClipboardService.SetClipboardData(clipboardUtility.FormatterCache.Detach());
            }

            return linesCopied ? new CommandResult(CommandReturnCodes.Successful) : new CommandResult(CommandReturnCodes.Unsuccessful);
        }

        private bool CanCopyTextual()
        {
            return ServiceProviderHelper.AccessService<IBrowsableGridTextualCopyPasteHandler>(m_GridControl).CanProvideCopyData();
        }

        /// <summary>
        /// A destination-site utility gives access to the clipboard contents that are to be pasted.
        /// </summary>
        private CommandResult DoPaste()
        {
            var utility = ClipboardUtility.CreateDestinationSiteUtility(m_WorkingContext);
            using (utility)
            {
                return DoPasteTextual(utility);
            }
        }

        private CommandResult DoPasteTextual(IClipboardUtility clipboardUtility)
        {
            ExceptionHelper.ThrowIfNull(clipboardUtility, nameof(clipboardUtility));

            // Paste is only attempted after the handler has confirmed it can paste the formatter
            // cache contents.
            if (!CanPasteTextual(clipboardUtility))
            {
                return new CommandResult(CommandReturnCodes.Unsuccessful);
            }

            var handler = ServiceProviderHelper.AccessService<IBrowsableGridTextualCopyPasteHandler>(m_GridControl);
            return (handler.Paste(clipboardUtility.FormatterCache) ? new CommandResult(CommandReturnCodes.Successful) : new CommandResult(CommandReturnCodes.Unsuccessful));
        }

        private bool CanPasteTextual(IClipboardUtility clipboardUtility)
        {
            ExceptionHelper.ThrowIfNull(clipboardUtility, nameof(clipboardUtility));

            return ServiceProviderHelper.AccessService<IBrowsableGridTextualCopyPasteHandler>(m_GridControl).CanPaste(clipboardUtility.FormatterCache);
        }

        #endregion copy & paste support
    }
}
