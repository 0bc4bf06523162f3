/*
 * Turns an OpenBlockContext into two commands run in order. The first selects the block in the
 * project navigator. The second opens it for editing, with arguments built from whichever optional
 * context fields are set. The return value reports only whether the edit command was handled.
 */
using System;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.Lang.Model.Blocks;

namespace Siemens.Welrator.Lang.BlockEditorFrame.UI.Logic.OpenBlockHandling
{
    internal sealed class CommandBasedContextActions : IContextActions
    {
        #region memvars
        private readonly ICommandExecutor m_CommandExecutor;
        #endregion

        #region construction and destruction
        public CommandBasedContextActions(ICommandExecutor commandExecutor)
        {
            if (commandExecutor == null)
            {
                throw new ArgumentNullException("commandExecutor");
            }

            m_CommandExecutor = commandExecutor;
        }
        #endregion

        public bool SelectAndOpenBlock(OpenBlockContext context)
        {
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }

            // Navigation runs before the edit, so the block is selected in the project navigator
            // when the editor opens. This command's result is not checked.
            m_CommandExecutor.Execute("Application.GotoNavigation", new object[] {context.Block},
                new NameObjectCollection { { "GenericBrowser.ID", "ProjectNavigator" } });

            // Keys are added only for values that are set, so the edit command sees no entry for
            // an absent option.
            var arguments = new NameObjectCollection();

            // Program status is switched on unless SuppressProgramStatus is explicitly true. Both
            // null and false add ProgramStatus=On.
            if (!context.SuppressProgramStatus.HasValue || !(context.SuppressProgramStatus.Value))
            {
                arguments.Add("ProgramStatus", "On");
            }
            if (context.NetID != null)
            {
                arguments.Add("NetID", context.NetID.Value);
            }
            if (context.UID != null)
            {
                arguments.Add("UID", context.UID.Value);
            }

            // The instance is passed by its block number, read from the IGeneralBlockSourceData
            // attribute set, not as the object itself.
            if (context.ContextInstance != null)
            {
                var instanceDB = context.ContextInstance.GetAttributeSet<IGeneralBlockSourceData>().Number;
                arguments.Add("ProgramStatus_InstanceDB", instanceDB);
            }

            if (context.ContextCallpath != null)
            {
                arguments.Add("ProgramStatus_Path", context.ContextCallpath);
            }

            if (context.StepNumber != null)
            {
                arguments.Add("Step", context.StepNumber.Value);
            }
            if (context.StepTracking != null)
            {
                arguments.Add("StepTracking", context.StepTracking.Value);
            }
            if (context.ToCall != null)
            {
                arguments.Add("GotoCall", context.ToCall.Value);
            }
            if (context.ToPin != null)
            {
                // ToPin is passed as it stands, unlike the nullable fields above, which are
                // unwrapped with Value.
                arguments.Add("GotoPin", context.ToPin);
            }
            if (context.ShowSingleStepView != null)
            {
                arguments.Add("ShowSingleStepView", context.ShowSingleStepView.Value);
            }

            // Now open selected block with ProgramStatus

            var result = m_CommandExecutor.Execute("Application.EditObject", new object[] {context.Block}, arguments);

            // Only the edit command's outcome decides the return value, even if navigation failed.
            return result.WasHandled();
        }
    }
}
