using System;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Logic;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Controller;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Starter;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Controller
{
    /// <summary>
    /// BlockOpener
    /// </summary>
    [CLSCompliant(false)]
    public class BlockOpener : IBlockOpener
    {
        /// <summary>
        /// The working context
        /// </summary>
        private readonly IWorkingContext m_WorkingContext;

        private readonly ICommandProcessor m_CommandProcessor;

        /// <summary>
        /// Initializes a new instance of the <see cref="BlockOpener"/> class.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="commandProcessor"></param>
        /// <exception cref="System.ArgumentNullException"></exception>
        public BlockOpener(IWorkingContext context, Siemens.Automation.CommonServices.ICommandProcessor commandProcessor)
        {
            m_WorkingContext = context ?? throw new ArgumentNullException(nameof(context));
            m_CommandProcessor = commandProcessor ?? throw new ArgumentNullException(nameof(commandProcessor));
        }

        /// <summary>
        /// Opens the block with the specified block reference.
        /// </summary>
        /// <param name="block">The block.</param>
        /// <returns></returns>
        public bool Open(ICoreObject block)
        {
            var startContext = new OpenEditorContext(block, m_WorkingContext);
            // Opening a block and reopening an editor run the same path: a command built from the
            // trigger of a new start context.
            return ReopenEditor(startContext.Trigger);
        }


        /// <summary>
        /// Opens the block with the specified trigger context.
        /// </summary>
        /// <param name="trigger">The trigger.</param>
        /// <returns></returns>
        public bool Open(IEditorTrigger trigger)
        {
            return ReopenEditor(trigger);
        }

        private bool ReopenEditor(IEditorTrigger trigger) 
        {
            // needed for command processor compatibility
            var arguments = new Siemens.Automation.Basics.NameObjectCollection();
            // A trigger without command arguments passes an empty collection.
            if (trigger.CommandArguments != null)
            {
                foreach (var pair in trigger.CommandArguments)
                {
                    arguments.Add(pair.Key, pair.Value);
                }
            }

            // create command
            var command = m_CommandProcessor.CreateCommand(trigger.CommandId, trigger.CommandObjects, arguments);
            // execute command
            m_CommandProcessor.Execute(command);

            // evaluate return code
            if (command is null == false)
            {
                return command.CommandResult.ReturnCode == CommandReturnCodes.Ok;
            }
            return false;
        }
    }
}
