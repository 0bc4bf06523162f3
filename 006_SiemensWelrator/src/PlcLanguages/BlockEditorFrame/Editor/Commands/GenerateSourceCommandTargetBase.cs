using System;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Logic;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.GenerateSource;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Commands
{
    /// <summary>
    /// Base class for all command targets that implement the different options of 'Generate source'.
    /// </summary>
    public abstract class GenerateSourceCommandTargetBase : CommandBase
    {
        #region Private Fields

        /// <summary>
        /// Option, think of it as an enum
        /// </summary>
        private const string c_GenerateOption = "GenerateOption";

        /// <summary>
        /// Value for the option without dependencies
        /// </summary>
        private const string c_GenerateOption_WithoutDependencies = "WithoutDependencies";

        /// <summary>
        /// Value for the option with all dependencies
        /// </summary>
        private const string c_GenerateOption_AllDependencies = "AllDependencies";

        /// <summary>
        /// Setting id of the last used option
        /// </summary>
        private const string c_SettingId_LastOption = "Simatic/Lang/Frame/GenerateSource/LastOption";

        /// <summary>
        /// Command ID as defined in the individual command classes.
        /// </summary>
        private const string c_CommandId_Blocklogic_GenerateSourceFromBlocks = "IECPL.BlockLogic.GenerateSourceFromBlocks";

        /// <summary>
        /// The 'GenerateSource' command which from the BlockLogicPackage.
        /// </summary>
        private ICommand m_BlocklogicCommand;

        #endregion

        /// <summary>
        /// Updates the command UI.
        /// </summary>
        /// <param name="command">Command which has to be updated.</param>
        /// <param name="updateUI">Updated command.</param>
        /// <returns>Indicates whether this command is responsible for the updating of the UI.</returns>
        protected abstract bool UpdateCommandUI_Internal(ICommand command, ICommandUIUpdate updateUI);

        /// <summary>
        /// Determines whether this command is responsible for the specified command.
        /// </summary>
        /// <param name="command">The command.</param>
        /// <returns>
        ///   <c>true</c> if this instance is responsible for the specified command; otherwise, <c>false</c>.
        /// </returns>
        /// <exception cref="ArgumentNullException">Command is null.</exception>
        public abstract override bool IsResponsible(ICommand command);

        /// <summary>
        /// Initializes a new instance of the <see cref="GenerateSourceCommandTargetBase"/> class.
        /// </summary>
        /// <param name="blockEditorLogicBase">BlockEditorLogic object.</param>
        protected GenerateSourceCommandTargetBase(IBlockEditorLogic blockEditorLogicBase) : base(blockEditorLogicBase)
        {
            // The inner command is created once and reused on every execution, so it stays bound
            // to the code block that was open at construction.
            m_BlocklogicCommand = CreateCmdForGeneratingSource();
        }

        /// <summary>
        /// Creates the command for generating source.
        /// </summary>
        /// <returns>The generate source command.</returns>
        private ICommand CreateCmdForGeneratingSource()
        {
            ICommand cmd = BlockEditorLogicBase.BlockEditorControlBase.CommandProcessor.CreateCommand(c_CommandId_Blocklogic_GenerateSourceFromBlocks);
            // Arguments are replaced with a fresh collection so the generate option can be set by
            // key later.
            cmd.Arguments = new NameObjectCollection();
            cmd.CommandObjects = new object[] { BlockEditorLogicBase.CodeBlock.CoreObject };
            cmd.WorkingContext = BlockEditorLogicBase.WorkingContext;
            return cmd;
        }

        /// <summary>
        /// Executes the specified command in order to generate the source.
        /// </summary>
        /// <param name="command">Relayed command.</param>
        /// <returns>Command execution result.</returns>
        /// <exception cref="ArgumentNullException">
        ///   Command is null.
        /// </exception>
        /// <exception cref="InvalidOperationException"> Invalid options to generate source are recieved.</exception>
        public override CommandResult Execute(ICommand command)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }

            // A missing or empty option falls back to the last stored setting; an explicit option
            // is stored as the new last option.
            string generateOption = (string)command.Arguments[c_GenerateOption];
            if (string.IsNullOrEmpty(generateOption))
            {
                generateOption = BlockEditorLogicBase.SettingsService.GetValue<string>(c_SettingId_LastOption);
            }
            else
            {
                BlockEditorLogicBase.SettingsService.SetValue<string>(c_SettingId_LastOption, generateOption);
            }

            GenerateOption generateOptionValue;
            // Any value other than the two known option strings, including a stored setting that
            // was never written, ends in InvalidOperationException.
            switch (generateOption)
            {
                case c_GenerateOption_WithoutDependencies:
                    generateOptionValue = GenerateOption.WithoutDependencies;
                    break;
                case c_GenerateOption_AllDependencies:
                    generateOptionValue = GenerateOption.AllDependencies;
                    break;
                default:
                    throw new InvalidOperationException();
            }

            // The reused command keeps the option from the previous run until this line overwrites
            // it.
            m_BlocklogicCommand.Arguments[c_GenerateOption] = generateOptionValue;
            BlockEditorLogicBase.BlockEditorControlBase.CommandProcessor.Execute(m_BlocklogicCommand);

            return new CommandResult(CommandReturnCodes.Handled);
        }

        /// <summary>
        /// Updates the command UI.
        /// </summary>
        /// <param name="command">Command which has to be updated.</param>
        /// <param name="updateUI">Updated command.</param>
        /// <returns>Indicates whether this command is responsible for the updating of the UI.</returns>
        /// <exception cref="ArgumentNullException">
        ///   UpdateUI is null.
        /// </exception>
        public override bool UpdateCommandUI(ICommand command, ICommandUIUpdate updateUI)
        {
            if (updateUI == null)
            {
                throw new ArgumentNullException("updateUI");
            }

            // The return value of the derived check is ignored; only the Visible flag it sets
            // controls what happens next.
            UpdateCommandUI_Internal(command, updateUI);

            // A hidden entry skips the inner command's UI check and is still reported as handled.
            if (!updateUI.Visible)
            {
                return true;
            }

            BlockEditorLogicBase.BlockEditorControlBase.CommandProcessor.UpdateUI(updateUI, m_BlocklogicCommand);

            return true;
        }

        /// <summary>
        /// Gets the type of undo behavior for the specified command.
        /// </summary>
        /// <param name="command">The specified command.</param>
        /// <returns>the type of undo behavior for the specified command.</returns>
        public override TargetUndoBehavior GetUndoBehavior(ICommand command)
        {
            return TargetUndoBehavior.Ignored;
        }
    }
}
