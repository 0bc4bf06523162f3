/*
 * Handles the grid's autofill gestures for the channels overview. A vertical overwrite, up or
 * down, is turned into an AutoFill command that carries the source rows, the target rows and the
 * column names, and the command processor runs it. Horizontal fill does nothing, and inserting new
 * rows is refused.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.FrameApplication.BrowsableGridSupport;
using Siemens.Automation.FrameApplication.BrowsableGridSupport.AutoFill;
namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.ChannelsOverview.View.GridSupports
{
    class ChannelsOverviewAutoFillSupport : AbstractAutoFillSupport
    {
        private IWorkingContext m_WorkingContext;
        private ICommandProcessor CommandProcessor;
        internal ChannelsOverviewAutoFillSupport(IWorkingContext workingContext)
        {
            m_WorkingContext = workingContext;
            // Loaded once at construction; it stays null when no working context was given, and
            // then autofill runs no command.
            CommandProcessor = GetCommandProcessor();
        }
        protected override void OnDoHorizontalAutoFill(AutoFillArea sourceArea, AutoFillArea targetArea, AutoFillDirection direction)
        {
            // not managed
        }

        protected override IEnumerable<IBrowsable> OnDoVerticalAutoFillOverwrite(AutoFillArea sourceArea, AutoFillArea targetArea, AutoFillDirection direction, int rowCountInMarginGrid)
        {
            if (direction == AutoFillDirection.Down || direction == AutoFillDirection.Up)
            {
                ICommand command = CommandProcessor?.CreateCommand("AutoFill");
                // ToList takes snapshots of the areas, so the command receives fixed lists of rows
                // and columns.
                NameObjectCollection parameters = new NameObjectCollection()
                {
                   {"Source",sourceArea.Browsables.ToList()},
                   { "Target",targetArea.Browsables.ToList() },
                   { "ColumnNames",sourceArea.ColumnNames.ToList() },
                };

                if (command != null)
                {
                    command.Arguments = parameters;
                    CommandProcessor?.Execute(command);
                }
            }
            // No browsables are returned to the grid; any change is made by the executed command.
            return new List<IBrowsable>();
        }

        protected override IEnumerable<IBrowsable> OnDoVerticalAutoFillInsert(AutoFillArea sourceArea, int rowCountToBeInserted, AutoFillDirection direction)
        {
            return new List<IBrowsable>();
        }

        protected override bool OnIsVerticalAutoFillInsertAllowed(AutoFillArea sourceArea, int rowCountToBeInserted, AutoFillDirection direction)
        {
            // Refusing insertion keeps autofill within the existing rows.
            return false;
        }

        private ICommandProcessor GetCommandProcessor()
        {
            if (m_WorkingContext == null)
            {
                return null;
            }
            return m_WorkingContext.DlcManager.Load("Siemens.Automation.CommonServices.CommandProcessor") as ICommandProcessor;
        }
    }
}
