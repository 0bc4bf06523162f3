using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.TagWindow.Controller;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.TagWindow.View;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.TagWindow.Command
{
    /// <summary>
    /// The command target of the IO tags grid (copy, paste, delete).
    /// </summary>
    internal class IoTagCommandTarget
    {
        private readonly IoTagControllerBase m_Controller;

        internal IoTagCommandTarget(IoTagControllerBase controller)
        {
            m_Controller = controller;
        }

        /// <summary>
        /// Creates the command with the arguments through the command processor of the controller's working context
        /// and runs it; nothing happens without a working context or command processor.
        /// </summary>
        internal void CreateAndExecuteCommand(string commandId, NameObjectCollection arguments)
        {
            ICommandProcessor commandProcessor = m_Controller?.WorkingContext?.DlcManager.Load("Siemens.Automation.CommonServices.CommandProcessor") as ICommandProcessor;
            ICommand command = commandProcessor?.CreateCommand(commandId, null, arguments);
            if (command != null)
            {
                commandProcessor.Execute(command);
            }
        }

        /// <summary>Any selection can be copied.</summary>
        internal bool CanCopy(string[] selectedColumns)
        {
            return selectedColumns != null && selectedColumns.Length > 0;
        }

        /// <summary>Paste writes tag names, tag tables and comments: only those columns may be selected.</summary>
        internal bool CanPaste(string[] selectedColumns)
        {
            return CanCopy(selectedColumns) && selectedColumns.All(column =>
                column == TagConstants.s_ColumnName || column == TagConstants.s_ColumnTagTable || column == TagConstants.s_ColumnComment);
        }

        /// <summary>Delete removes tags (name column) and comments: only those columns may be selected.</summary>
        internal bool CanDelete(string[] selectedColumns)
        {
            return CanCopy(selectedColumns) && selectedColumns.All(column =>
                column == TagConstants.s_ColumnName || column == TagConstants.s_ColumnComment);
        }
    }
}
