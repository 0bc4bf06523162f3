namespace Siemens.Welrator.Safety.Utilities.Common
{
    using System;
    using Automation.Basics;
    using Automation.CommonServices;

    /// <summary>
    /// Implements a target for the command processor which supports model modifications.
    /// </summary>
    internal class ModelModificationTarget : ICommandTarget
    {
        #region Fields

        /// <summary>
        /// The command processor which is used to create and execute commands.
        /// </summary>
        private readonly ICommandProcessor m_CommandProcessor;

        /// <summary>
        /// The undoBehavior which is used for the commands.
        /// </summary>
        private readonly TargetUndoBehavior m_UndoBehavior;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ModelModificationTarget" /> class.
        /// </summary>
        /// <param name="commandProcessor">The command processor which is used to create and execute commands.</param>
        /// <param name="undoBehavior">The undo behavior.</param>
        internal ModelModificationTarget(ICommandProcessor commandProcessor, TargetUndoBehavior undoBehavior)
        {
            m_CommandProcessor = commandProcessor;

            m_UndoBehavior = undoBehavior;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Executes an command in a model modification context.
        /// </summary>
        /// <param name="modelModification">The model modification which shall be done.</param>
        /// <param name="commandObjects">An optional list of commandObjects.</param>
        /// <returns>
        /// The result of the model modification.
        /// </returns>
        internal CommandReturnCodes Do(Action modelModification, params object[] commandObjects)
        {
            NameObjectCollection cmdArgs = new NameObjectCollection();
            // The action is passed to Execute through the command arguments under this key. The
            // key here and the lookup in Execute must stay the same.
            cmdArgs.Add("ModelModificationCallback", modelModification);

            // A command ID is used to identify the work. Execute runs the callback only for this
            // exact ID. An empty commandObjects array is passed on as null. Passing this object as
            // the target makes the processor call back into Execute.
            var modifyCommand = m_CommandProcessor.CreateCommand("ObjectFrameTestHelper.ModelModification",
                commandObjects.Length == 0 ? null : commandObjects,
                cmdArgs,
                this);

            // The processor returns the executed command, and its result holds the return code set
            // by Execute.
            modifyCommand = m_CommandProcessor.Execute(modifyCommand);

            return modifyCommand.CommandResult.ReturnCode;
        }

        #endregion

        #region ICommandTarget Members

        /// <summary>
        /// Determines whether this command target instance is responsible for a specified command.
        /// </summary>
        /// <param name="command">The command whose command targets are to be found.
        /// Must not be null.</param>
        /// <returns>True if this command target instance is responsible for the specified command, false otherwise</returns>
        public bool IsResponsible(ICommand command)
        {
            // This target is bound directly to its own commands, so it accepts every command it
            // receives.
            return true;
        }

        /// <summary>
        /// This method is used by the command processor
        /// to update the UI elements representing the specified command.
        /// </summary>
        /// <param name="command">The command whose UI elements shall be updated. Must not be null.</param>
        /// <param name="updateUI">The UI description which is to be updated.</param>
        /// <returns>
        /// true if the command target recognized and updated the specified command's UI,
        /// otherwise false
        /// </returns>
        public bool UpdateCommandUI(ICommand command, ICommandUIUpdate updateUI)
        {
            if (updateUI == null)
            {
                throw new ArgumentNullException("updateUI");
            }

            updateUI.Enabled = true;
            return true;
        }

        /// <summary>
        /// Executes the specified command.
        /// </summary>
        /// <param name="command">The command to execute. Must not be null.</param>
        /// <returns>
        /// The result of the command execution.
        /// </returns>
        public CommandResult Execute(ICommand command)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }

            CommandResult commandResult;

            if (command.CommandID == "ObjectFrameTestHelper.ModelModification")
            {
                ((Action)command.Arguments["ModelModificationCallback"]).Invoke();
                commandResult = new CommandResult(CommandReturnCodes.Success);
            }
            else
            {
                commandResult = new CommandResult(CommandReturnCodes.Unsuccessful);
            }

            return commandResult;
        }

        /// <summary>
        /// Returns the undo behavior for the specified command.
        /// </summary>
        /// <param name="command">The command whose undo behavior is to be determined. Must not be null.</param>
        /// <returns>
        /// The undo behavior for the specified command.
        /// </returns>
        public TargetUndoBehavior GetUndoBehavior(ICommand command)
        {
            // The same undo behavior, given in the constructor, applies to every command.
            return m_UndoBehavior;
        }

        /// <summary>
        /// Creates a string that can be used to programmatically execute the specified command
        /// and all of its child commands.
        /// </summary>
        /// <param name="command">The command for which a macro is to be created.
        /// Must not be null.</param>
        /// <returns>Always <see langword="null"/>.</returns>
        public string CreateMacro(ICommand command)
        {
            return null;
        }

        /// <summary>
        /// Provide the descriptions for a command executed by this target.
        /// </summary>
        /// <param name="command">If non-null, the command for which to return the descriptions.
        /// If null, return a generic command description.</param>
        /// <param name="simpleDescription">The simple description to display on menu items.</param>
        /// <param name="detailedDescription">The detailed description to display in the status bar or a tooltip window.</param>
        /// <param name="tooltipText">The detailed description for the tooltip.</param>
        public void GetDescription(ICommand command, out MultiLanguageString simpleDescription, out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText)
        {
            simpleDescription = detailedDescription = tooltipText = new MultiLanguageString("ModelModificationWrapper Command");
        }
        #endregion
    }
}
