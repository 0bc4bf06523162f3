using Siemens.Automation.CommonServices;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Commands;
using Siemens.Welrator.PlcLanguages.VatService.ApplicationServices.ViewFrameDetour;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic;
using Siemens.Welrator.PlcLanguages.VatService.Feedback;
using CommandUIUpdate = Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Commands.CommandUIUpdate;

namespace Siemens.Welrator.PlcLanguages.VatService.Views
{
    /// <summary>
    /// Class to process IMergeForcedOperandsAndValuesToForceTableHandling specific handling
    /// for a force table.
    /// </summary>
    internal class MergeForcedOperandsAndValuesToForceTableHandling : IMergeForcedOperandsAndValuesToForceTableHandling
    {
        #region fields
        private readonly IVarTable m_Table;
        #endregion fields
        #region ctor
        /// <summary>
        /// Default constructor.
        /// </summary>
        /// <param name="table">The force table to process for.</param>
        public MergeForcedOperandsAndValuesToForceTableHandling(IVarTable table)
        {
            m_Table = table;
        }
        #endregion ctor

        #region IMergeForcedOperandsAndValuesToForceTableHandling
        /// <summary>
        /// Checks if the "Merge forced operand and values" command can be executed for the
        /// force table.
        /// <para>
        /// The force row feature "Merge forced operand and values" copies the symbol and 
        /// force value forced to the monitor and modify table in online mode. It 
        /// doesn't have a notification mechanism or can call back method in other VarTables.
        /// Because of this, this command need the force table to do it. It will checked
        /// through the command architecture by also check the Show Force Values command
        /// itself.
        /// </para>
        /// </summary>
        /// <returns>
        /// true:   table is not null and the command Show Force Values and the current
        ///         state between the force table, monitor table and modify table, can be processed.
        /// false:  otherwise.
        /// </returns>
        public bool CanExecuteMergeForcedOperandsAndValues()
        {
            if (m_Table == null)
                return false;
            // Read-only tables are rejected before the command processor is queried. The cast
            // requires a VarTable; any other IVarTable throws InvalidCastException.
            if (((VarTable)m_Table).IsReadOnly)
                return false;
            var command = CreateShowForceValuesCommand();
            // A fresh update object is used per call, and only its Enabled flag is read after
            // UpdateUI.
            ICommandUIUpdate updateUICommand = new CommandUIUpdate();
            ((VatService)m_Table.Service).CommandProcessor.UpdateUI(updateUICommand, command);
            return updateUICommand.Enabled;
        }

        /// <summary>
        /// Checks if the Force command Show Force Values or Hide Force Values can be executed and
        /// will show the messagebox on true.
        /// <para>
        /// The force row feature "Merge forced operand and values" copies the symbol and 
        /// force value forced to the monitor and modify table in online mode. It 
        /// doesn't have a notification mechanism or can call back method in other VarTables.
        /// Because of this, this command need the force table to do it. 
        /// </para>
        /// </summary>
        /// <returns>
        /// true:  the table is not null and the Show Force Values command and 
        ///        the current state between the force table, monitor table and modify table
        ///        will be processed.
        /// false: otherwise.
        /// </returns>
        public bool MustExecuteMergeForcedOperandsAndValues()
        {
            if (m_Table == null)
                return false;
            if (((VarTable)m_Table).IsReadOnly)
                return false;
            // Unlike CanExecuteMergeForcedOperandsAndValues, this does not consult the command
            // processor.
            return ((VarTable)m_Table).MustShowForceValues();
        }

        /// <summary>
        /// Merges the forced operands and the values to the force table line symbol and to
        /// the force value column for all lines, since they doesn't have any.
        /// </summary>
        /// <returns>The line with the APPEND focus or the last force line or null.</returns>
        public IVarLine MergeForcedOperandsAndValues()
        {
            if (m_Table == null)
                return null;
            // No read-only check is done here, unlike the Can and Must methods.
            var command = CreateShowForceValuesCommand();
            // The command runs while the detour for the table's view frame is active. The detour
            // is disposed before the result is read.
            using (var vfd = new ActiveViewFrameDetourFactory(VatUtilities.GetViewFrameFrom((IVarTableInternal)m_Table)).Create())
            {
                ((VatService)m_Table.Service).CommandProcessor.Execute(command);
            }
            // Any result other than Ok yields null. On Ok the return value is cast, so a value
            // that is not an IVarLine throws.
            if (command.CommandResult.ReturnCode != Automation.CommonServices.CommandReturnCodes.Ok)
                return null;
            return (IVarLine)command.CommandResult.ReturnValue;
        }

        /// <summary>
        /// Merge the forced operand and the values to the force table line symbol and to
        /// the force value column.
        /// <para>
        /// The force row feature "Merge forced operand and values" copies the symbol and 
        /// force value forced to the monitor and modify table in online mode. It 
        /// doesn't have a notification mechanism or can call back method in other VarTables.
        /// Because of this, this command need the force table to do it. 
        /// </para>
        /// </summary>
        /// <returns>The line with the APPEND focus or the last force line or null</returns>
        public IVarLine ShowMessageBoxAndMergeForceOperandsAndValuesIfNeeded()
        {
            // Linking runs for every force table, even when the merge is then not offered or the
            // user declines it.
            if (m_Table is IForceTable forceTable)
                forceTable.TryToLinkAllLinesToForceStatusTable();
            // CanExecuteMergeForcedOperandsAndValues returns false for a null table, so m_Table is
            // dereferenced below only when it is set.
            if (CanExecuteMergeForcedOperandsAndValues())
            {
                var result = ForceTableFeedback.ShowMessageBoxMergeForcedOperandsAndValues(((VatService)m_Table.Service).FeedbackService.DefaultContext, ((VarTable)m_Table).Device.DeviceString);
                // If the user declines, nothing is merged and null is returned.
                if (result)
                {
                    return MergeForcedOperandsAndValues();
                }
            }
            return null;
        }
        #endregion IMergeForcedOperandsAndValuesToForceTableHandling

        #region private methods
        /// <summary>
        /// Creates the ShowForceValuesCommand for the force table.
        /// </summary>
        /// <returns>The command instance.</returns>
        private Automation.CommonServices.ICommand CreateShowForceValuesCommand()
        {
            // Requires the service to be a VatService and the table a VarTable; other
            // implementations throw InvalidCastException.
            return ((VatService)m_Table.Service).CreateShowForceValuesCommand((VarTable)m_Table);
        }
        #endregion private methods
    }
}
