/*
 * Routes three command ids to three open-block strategies. Each handler converts the command's
 * arguments into OpenBlockArguments, runs the matching strategy, and turns the strategy's
 * OpenBlockResult into a CommandResult. The two factories hold no state, so one instance of each
 * serves all three commands.
 */
using System;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.BlockEditorFrame.UI.Logic.OpenBlockHandling
{
    internal sealed class OpenBlockCommandDispatcher : CommandDispatcher
    {
        private readonly OpenBlockArgumentsFactory m_OpenBlockArgumentsFactory = new OpenBlockArgumentsFactory();
        private readonly CommandResultFactory m_CommandResultFactory = new CommandResultFactory();

        /// <summary>
        /// All three strategies are checked before any command is registered, so a null argument
        /// leaves no partially filled dispatcher.
        /// </summary>
        public OpenBlockCommandDispatcher(IOpenBlockByAssignment openBlockByAssignment, IOpenBlockByCall openBlockByCall, IOpenBlockByGraphStep openBlockByGraphStep) : base("OpenBlockCommandDispatcher")
        {
            if (openBlockByAssignment == null)
            {
                throw new ArgumentNullException("openBlockByAssignment");
            }

            if (openBlockByCall == null)
            {
                throw new ArgumentNullException("openBlockByCall");
            }

            if (openBlockByGraphStep == null)
            {
                throw new ArgumentNullException("openBlockByGraphStep");
            }

            // Each lambda captures its own strategy, so the command id alone decides which one
            // runs.
            Add("IECPL.BlockLogic.OpenBlockByAssignment", command => Execute(command, openBlockByAssignment));
            Add("IECPL.BlockLogic.OpenBlockByCall", command => Execute(command, openBlockByCall));
            Add("IECPL.BlockLogic.OpenBlockByGraphStep", command => Execute(command, openBlockByGraphStep));
        }

        /// <summary>
        /// A rejected open comes back as a Rejected CommandResult rather than an exception. Only
        /// exceptions thrown by the factories or the strategy propagate.
        /// </summary>
        private CommandResult Execute(ICommand command, IOpenBlock openBlock)
        {
            var arguments = m_OpenBlockArgumentsFactory.Create(command.Arguments);
            var result = openBlock.Execute(arguments);
            return m_CommandResultFactory.Create(result);
        }
    }
}
