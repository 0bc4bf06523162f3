using System;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Logic;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Commands
{
    /// <summary>
    /// Manages the 'Flush' command.
    /// </summary>
    internal class Flush : ICommandTarget, IFlush
    {
        /// <summary>
        /// Gets the Id of the flush command.
        /// </summary>
        public const string CommandID = "Common.Flush";

        /// <summary>
        /// All flushable controls or instances around the block editor
        /// </summary>
        private readonly IList<IFlushable> m_Flushables = new PEList<IFlushable>();

        /// <summary>
        /// logic of block editor
        /// </summary>
        private readonly IBlockEditorLogic m_Logic;

        /// <summary>
        /// Initializes a new instance of the <see cref="Flush"/> class.
        /// </summary>
        /// <param name="logic">BlockEditorLogic object.</param>
        public Flush(IBlockEditorLogic logic)
        {
            m_Logic = logic;
        }

        /// <summary>
        /// Add a flushable object which can receive flush command
        /// </summary>
        /// <param name="flushable">flushable object which will be added</param>
        public void AddFlushable(IFlushable flushable)
        {
            m_Flushables.Add(flushable);
        }

        /// <summary>
        /// Remove a flushable object
        /// </summary>
        /// <param name="flushable">flushable object which will be remvoved</param>
        public void RemoveFlushable(IFlushable flushable)
        {
            // Only one matching entry is removed per call, so an object added twice must be
            // removed twice.
            m_Flushables.Remove(flushable);
        }

        #region IFlush Member

        /// <summary>
        /// Flushing directly.
        /// </summary>
        public void FlushDirectly()
        {
            // Nothing is flushed unless the code block reports pending changes through its flush
            // flag, which makes repeated flush commands cheap.
            if (m_Logic.CodeBlock.FlushFlag)
            {
                foreach (IFlushable flushable in m_Flushables)
                {
                    flushable.Flush();
                }
            }
        }
        #endregion

        #region ICommandTarget Members

        /// <summary>
        /// Executes a corresponding to command flush.
        /// </summary>
        /// <param name="command">A command which corresponds to flush.</param>
        /// <returns>A command result.</returns>
        public CommandResult Execute(ICommand command)
        {
            // Execute reports Handled even when the flush flag was clear and nothing was flushed.
            FlushDirectly();

            return new CommandResult(CommandReturnCodes.Handled);
        }

        /// <summary>
        /// Updates the UI of the current command.
        /// </summary>
        /// <param name="command">Relayed command.</param>
        /// <param name="updateUI">Command with update informations.</param>
        /// <returns>Indicates whether this command object is responsible for the updating.</returns>
        /// <exception cref="System.ArgumentNullException">
        ///   <c>updateUI</c> is null.
        ///   or 
        ///   <c>command</c> is null.
        /// </exception>
        public bool UpdateCommandUI(ICommand command, ICommandUIUpdate updateUI)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }
            if (updateUI == null)
            {
                throw new ArgumentNullException("updateUI");
            }

            // Flush is always enabled, because flushing without pending changes has no effect.
            updateUI.Enabled = true;

            return true;
        }

        public string CreateMacro(ICommand command)
        {
            return null;
        }

        /// <summary>
        /// Gets the type of undo behavior for the given command.
        /// </summary>
        /// <param name="command">command.</param>
        /// <returns>The type of undo behavior for the given command.</returns>
        public TargetUndoBehavior GetUndoBehavior(ICommand command)
        {
            return TargetUndoBehavior.Ignored;
        }

        /// <summary>
        /// Determines whether this command handler instance is responsible for the incoming command.
        /// </summary>
        /// <param name="command">Command object which is sent to Block Editor.</param>
        /// <returns>True as this command handler is responsible for all the commands in BlockEditor.</returns>
        public bool IsResponsible(ICommand command)
        {
            // This target claims every command it is given, so its position among the command
            // targets decides which other commands it shadows.
            return true;
        }

        /// <summary>
        /// Gets the description.
        /// </summary>
        /// <param name="command">Command of which we need the description for.</param>
        /// <param name="simpleDescription">Command description.</param>
        /// <param name="detailedDescription">Command detail description.</param>
        /// <param name="tooltipText">Command tooltip text.</param>
        public void GetDescription(ICommand command, out MultiLanguageString simpleDescription, out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText)
        {
            simpleDescription = null;
            detailedDescription = null;
            tooltipText = null;
        }
        #endregion
    }
}
