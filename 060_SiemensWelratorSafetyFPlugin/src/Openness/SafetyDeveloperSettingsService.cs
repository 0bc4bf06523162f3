using NonRecoverableException = global::Siemens.Welrator.PlcLanguages.CrossReference.NonRecoverableException;
namespace Siemens.Welrator.Safety.FPlugin.Openness
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Automation.Basics;
    using Automation.CommonServices;
    using PlcLanguages.BlockLogic;
    using PlcLanguages.PLInterface;
    using PlcLanguages.PLInternal;
    using Siemens.Welrator.Safety.Interface;
    using Siemens.Welrator.Safety.Interface.FOM;
    using Siemens.Welrator.Safety.Openness.Service;

    /// <summary>
    /// Service for handling <see cref="SafetyDeveloperSettings"/> related commands.
    /// </summary>
    internal class SafetyDeveloperSettingsService : BaseOpennessCommandTarget
    {
        /// <summary>
        /// The BRIVOBEX setting name to activate SetFlag automatically.
        /// </summary>
        private const string BrivobexSettingSetFlagAutomatically = "BRIVOBEX.SetFlagAutomatically";

        /// <summary>
        /// The development settings name to disable the developer password promt..
        /// </summary>
        private const string DevelopmentSettingsDisablePwd = "S7FP.DevelopmentSettings.DisablePwd";

        /// <summary>
        /// Developer setting to activate/deactivated fast code execution.
        /// </summary>
        private const string DeveloperSettingSetDebugSwitchFastCodeExecution = "Siemens.Engineering.Safety.SafetyDeveloperSettings.SetDebugSwitchFastCodeExecution";

        /// <summary>
        /// Developer setting to activate/deactivate automatic setting of ENO in BRIVOBEX.
        /// </summary>
        private const string DeveloperSettingBrivobexSetEnoAutomatically = "Siemens.Engineering.Safety.SafetyDeveloperSettings.BrivobexSetEnoAutomatically";

        /// <summary>
        /// Developer setting to activate/deactivate the developer password promt..
        /// </summary>
        private const string DeveloperSettingSetDisablePwd = "Siemens.Engineering.Safety.SafetyDeveloperSettings.SetDisablePwd";

        /// <summary>
        /// Initializes a new instance of the <see cref="SafetyDeveloperSettingsService"/> class.
        /// </summary>
        private SafetyDeveloperSettingsService()
            : base()
        {
        }

        /// <summary>
        /// Called after attaching.
        /// </summary>
        protected override void OnPostAttach()
        {
            base.OnPostAttach();
            this.Register<IFailsafeDevSetting>(Dlcs.DevSettingDispatch);
        }

        /// <summary>
        /// Gets the commands.
        /// </summary>
        /// <value>The commands.</value>
        protected override IEnumerable<string> Commands
        {
            get
            {
                // The command IDs yielded here must match the cases in OnExecute; any other ID
                // falls through to a default result.
                yield return "Common.SetProperty";
                yield return "Common.SetProperties";
                yield return DeveloperSettingSetDebugSwitchFastCodeExecution;
                yield return DeveloperSettingBrivobexSetEnoAutomatically;
                yield return DeveloperSettingSetDisablePwd;
            }
        }

        /// <summary>Called when command target is about to execute a command.</summary>
        /// <param name="command">The command.</param>
        /// <param name="commandObject">The command object.</param>
        /// <returns>Result of the command.</returns>
        protected override CommandResult OnExecute(ICommand command, object commandObject)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }

            // Resolved before the switch, so every command, including SetDisablePwd, throws if the
            // command object is not a SafetyDeveloperSettings.
            SafetyDeveloperSettings safetyDeveloperSettings = this.GetSafetyDeveloperSettingsFromCommandObject(commandObject);
            // The cast assumes every command carries a Parameters list of key/value pairs.
            IList<KeyValuePair<string, object>> parametersOfCommand = (IList<KeyValuePair<string, object>>)command.Arguments["Parameters"];
            // Returned unchanged only if no case matches.
            CommandResult result = new CommandResult(default(CommandReturnCodes));

            switch (command.CommandID)
            {
                case "Common.SetProperty":
                    result = this.PerformSetCommand(command, commandObject);
                    break;
                case "Common.SetProperties":
                    result = this.PerformMultiSetCommand(command, commandObject);
                    break;
                case DeveloperSettingSetDebugSwitchFastCodeExecution:
                    result = this.SetDebugSwitchFastCodeExecution(safetyDeveloperSettings, parametersOfCommand);
                    break;
                case DeveloperSettingBrivobexSetEnoAutomatically:
                    result = this.BrivobexSetEnoAutomatically(safetyDeveloperSettings, parametersOfCommand);
                    break;
                case DeveloperSettingSetDisablePwd:
                    result = this.SetDisablePwd(this.Resolve<IFailsafeDevSetting>(), parametersOfCommand);
                    break;
            }

            return result;
        }

        /// <summary>
        /// Gets the undo behavior for a given command.
        /// </summary>
        /// <param name="command">The command for which we want to know the behavior.</param>
        /// <returns>The undo behavior for the given command.</returns>
        protected override TargetUndoBehavior OnGetUndoBehavior(ICommand command)
        {
            // Every command is reported as undoable regardless of its ID.
            return TargetUndoBehavior.UndoSupported;
        }

        /// <summary>
        /// Gets the F cpu from commandObject.
        /// </summary>
        /// <param name="commandObject">The command object.</param>
        /// <returns>The first f-cpu of the project.</returns>
        protected override IFCpu GetFCpu(object commandObject)
        {
            return this.GetSafetyDeveloperSettingsFromCommandObject(commandObject).GetFCpu();
        }

        /// <summary>
        /// Tries the resolve the given commandObject as safetyDeveloperSettings.
        /// </summary>
        /// <param name="commandObject">A commandObject.</param>
        /// <returns>safetyDeveloperSettings in cast case</returns>
        private SafetyDeveloperSettings GetSafetyDeveloperSettingsFromCommandObject(object commandObject)
        {
            SafetyDeveloperSettings safetyDeveloperSettings = commandObject as SafetyDeveloperSettings;

            if (safetyDeveloperSettings != null)
            {
                return safetyDeveloperSettings;
            }

            throw this.CreateInvalidCommandObjectTypeException("SafetyDeveloperSettings");
        }

        /// <summary>
        /// Finds the block.
        /// </summary>
        /// <param name="cpu">The cpu.</param>
        /// <param name="blockName">Name of the block.</param>
        /// <returns>Block.</returns>
        private IOfflineBlockBase FindBlock(IFCpu cpu, string blockName)
        {
            // SingleOrDefault throws if two blocks share a name differing only in case.
            return cpu.GetAllBlocks().SingleOrDefault(b => b.Name.Equals(blockName, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Sets the PLUS block setting.
        /// </summary>
        /// <param name="settings">The settings.</param>
        /// <param name="commandParameters">The command parameters.</param>
        /// <param name="action">The action.</param>
        /// <returns>Result of the executed command.</returns>
        private CommandResult SetPlusBlockSetting(SafetyDeveloperSettings settings, IList<KeyValuePair<string, object>> commandParameters, Action<IPlusCodeBlock> action)
        {
            // Parameters are positional: index 0 is the PLC name, index 1 the block name; fewer
            // entries throw.
            string plcName = commandParameters[0].Value.ToString();

            IFCpu cpu = settings.GetFCpu(plcName);
            if (cpu == null)
            {
                return new CommandResult(CommandReturnCodes.Failure) { Exception = new RecoverableException("Cannot find FPlc '" + plcName + "'") };
            }

            string blockName = commandParameters[1].Value.ToString();

            IOfflineBlockBase block = this.FindBlock(cpu, blockName);
            if (block == null)
            {
                return new CommandResult(CommandReturnCodes.Failure) { Exception = new RecoverableException("Cannot find block '" + blockName + "'") };
            }

            // Blocks that do not wrap a PLUS code block are reported as a failure, not an
            // exception.
            IPlusCodeBlock plusBlock = block.ExtractEncapsulatedBlock<IPlusCodeBlock>();

            if (plusBlock == null)
            {
                return new CommandResult(CommandReturnCodes.Failure) { Exception = new RecoverableException("Cannot retrieve PlusCodeBlock from block " + blockName) };
            }

            action(plusBlock);

            return new CommandResult(CommandReturnCodes.Success);
        }

        /// <summary>
        /// Sets the debug switch fast code execution.
        /// </summary>
        /// <param name="settings">The safety developer settings.</param>
        /// <param name="commandParameters">The command parameters.</param>
        /// <returns>Result of the executed command.</returns>
        private CommandResult SetDebugSwitchFastCodeExecution(SafetyDeveloperSettings settings, IList<KeyValuePair<string, object>> commandParameters)
        {
            string debugSwitchValue = commandParameters[2].Value.ToString();

            return this.SetPlusBlockSetting(
                settings,
                commandParameters,
                plusBlock =>
                {
                    // The block's debug switch is set to the value requested in the parameters.
                    plusBlock.DebugSwitch = (DebugSwitch)Enum.Parse(typeof(DebugSwitch), debugSwitchValue, true);
                });
        }

        /// <summary>
        /// Sets the BRIVOBEX automatic set eno.
        /// </summary>
        /// <param name="settings">The safety developer settings.</param>
        /// <param name="commandParameters">The command parameters.</param>
        /// <returns>Result of the executed command.</returns>
        private CommandResult BrivobexSetEnoAutomatically(SafetyDeveloperSettings settings, IList<KeyValuePair<string, object>> commandParameters)
        {
            // Index 2 holds the value, passed on as text; it is read before the block lookup, so a
            // short list throws before any PLC is searched.
            string activateAutoEno = commandParameters[2].Value.ToString();

            return this.SetPlusBlockSetting(
                settings,
                commandParameters,
                plusBlock =>
                {
                    plusBlock.GetCompilerSettings().Set(BrivobexSettingSetFlagAutomatically, activateAutoEno);
                });
        }

        /// <summary>
        /// Sets the disable password prompt.
        /// </summary>
        /// <param name="failsafeDevSetting">The failsafe development setting.</param>
        /// <param name="commandParameters">The command parameters.</param>
        /// <returns>Result of the executed command.</returns>
        private CommandResult SetDisablePwd(IFailsafeDevSetting failsafeDevSetting, IList<KeyValuePair<string, object>> commandParameters)
        {
            if (failsafeDevSetting == null)
            {
                throw new ArgumentNullException("failsafeDevSetting");
            }

            // Here index 0 is a boolean, unlike the PLC name the block commands expect there.
            bool isDisabled = (bool)commandParameters[0].Value;
            CommandReturnCodes returnCodeSetPasswordPrompt = CommandReturnCodes.Success;

            // The inner command is only run when the current state differs from the request, so
            // the command that is invoked does not need to know the target state.
            if (failsafeDevSetting.IsDeveloperSettingActive(DevelopmentSettings.DisableDeveloperPwPrompt) != isDisabled)
            {
                // CommandProcessor
                ICommandProcessor commandProcessorSettingIsPwdDisabled = this.WorkingContext.DlcResolver.Get<ICommandProcessor>();
                if (commandProcessorSettingIsPwdDisabled == null)
                {
                    throw new NonRecoverableException("commandProcessor");
                }

                ICommand commandSettingIsPwdDisabled = commandProcessorSettingIsPwdDisabled.CreateCommand(DevelopmentSettingsDisablePwd);
                commandProcessorSettingIsPwdDisabled.Execute(commandSettingIsPwdDisabled);
                // The inner command's return code becomes the outer result; an unchanged state
                // reports Success without running it.
                returnCodeSetPasswordPrompt = commandSettingIsPwdDisabled.CommandResult.ReturnCode;
            }

            return new CommandResult(returnCodeSetPasswordPrompt);
        }
    }
}
