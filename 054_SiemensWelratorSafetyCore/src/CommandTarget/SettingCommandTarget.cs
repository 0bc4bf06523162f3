/*
 * Handles the settings commands of a failsafe CPU program. Execute maps each command id to a
 * private handler, IsResponsible lists the ids this target accepts, and GetDescription turns an id
 * into a localized text that names the CPU. Most handlers validate the "ControllerTarget" and
 * "Value" arguments, wrap the controller in an IFCpu and write one field of its FProgramSettings,
 * sometimes followed by block range calculation, logging or load memory recalculation. Services
 * are looked up with Resolve only when a handler needs them, so the registrations made in
 * OnPostAttach must be in place before any command runs. Changing the safety system version is the
 * longest path: it sets the version, may clean compiler-generated blocks under a progress display,
 * and then notifies the OPC UA version change handler.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Extensions;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Common.BlockGeneration;
using Siemens.Welrator.Safety.Common.FEngineDlc;
using Siemens.Welrator.Safety.Core.CommandTarget.Factories;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.Compiler.Classic;
using Siemens.Welrator.Safety.Interface.Extensions;
using Siemens.Welrator.Safety.Interface.Feedback;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Model;

using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.ProgressService;
using Siemens.Welrator.Safety.Interface;
// The result of FailsafeAccessControl.Login, as this file names it.
using FailsafeAccessControlReturnCode = Siemens.Automation.CommonServices.AccessControl.AccessRight;


namespace Siemens.Welrator.Safety.Core.CommandTarget
{
    /// <summary>
    /// Command target for the settings commands of the failsafe program.
    /// </summary>
    internal class SettingCommandTarget : CommandTargetBase, ICommandTarget
    {
        /// <summary>
        /// Called after attach is accomplished.
        /// </summary>
        protected override void OnPostAttach()
        {
            // Each registration binds an interface either to a named instance from Dlcs or to a
            // concrete class. The handlers below resolve these interfaces only when a command
            // runs, so every interface a handler resolves must be registered here before that
            // command executes.
            Register<IFailsafeData>(Dlcs.Failsafe);
            Register<ISafetyModeServiceFactory>(Dlcs.SafetyModeServiceFactory);
            Register<IBlockGenerationService>(Dlcs.BlockGenerationService);
            Register<IProgressService>(Dlcs.ProgressService);
            Register<ICompileLoadAttributes>(Dlcs.CompileLoadAttributes);
            Register<IFailsafeBasicBlockLogic>(Dlcs.BasicFBlockHandler);
            // These three factories are registered by implementation type rather than taken from
            // Dlcs, so each one is tied to the concrete class named here.
            Register<ISettingsBlFactory, SettingsBlFactory>();
            Register<IFEngineDlcFactory, FEngineDlcFactory>();
            Register<IInterfaceCommonFactory, Siemens.Welrator.Safety.Interface.Common.Implementation.InterfaceCommonFactory>();
            Register<IFailsafeAccessControl>(Dlcs.FailsafeAccessControl);
            Register<IFailsafeLogService>(Dlcs.FailsafeLogService);
            Register<IFailsafeKnowHowFactory>(Dlcs.FailsafeKnowHowFactory);
            Register<IOpcUaSafetySystemVersionChanged>(Dlcs.OpcUaSafetySystemVersionChanged);
        }

        /// <summary>
        /// Creates the macro (some macro recorders need this).
        /// </summary>
        /// <param name="command">The command to create a macro for.</param>
        /// <returns>The macro as a string. If null is returned there is no macro for the command.</returns>
        string ICommandTarget.CreateMacro(ICommand command)
        {
            return null;
        }

        /// <summary>
        /// Executes the specified command.
        /// </summary>
        /// <param name="command">The command to execute.</param>
        /// <returns>
        /// The result of the execution.
        /// </returns>
        CommandResult ICommandTarget.Execute(ICommand command)
        {
            // A null command is rejected before the switch, because the switch reads CommandID.
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }
            // Starting from NotHandled means an id without a case below comes back as not handled
            // instead of throwing.
            CommandResult result = new CommandResult(CommandReturnCodes.NotHandled);
            switch (command.CommandID)
            {
                // The six number area ids share one handler, which tells them apart by CommandID
                // again. Adding an id here also needs a case there, or that handler throws
                // InvalidOperationException while the CPU is in manual numbering mode.
                case "S7FP.ChangeFromDatablockValue":
                case "S7FP.ChangeFromFunctionsValue":
                case "S7FP.ChangeFromFunctionblockValue":
                case "S7FP.ChangeToDatablockValue":
                case "S7FP.ChangeToFunctionsValue":
                case "S7FP.ChangeToFunctionblockValue":
                    result = this.ChangeNumberAreaValue(command);
                    break;
                case "S7FP.ChangeNumberBehavior":
                    result = this.ChangeNumberBehavior(command);
                    break;
                // The plain version change writes the value as given, while the validated variant
                // below can refuse it and return Blocked.
                case "S7FP.ChangeSafetySystemVersion":
                    result = this.ChangeVersionSettings(command);
                    break;
                case "S7FP.ChangeSafetySystemVersionWithValidation":
                    result = this.ChangeVersionSettingsWithValidation(command);
                    break;
                case "S7FP.ChangeSafetyModeCanBeDisabled":
                    result = this.ChangeSafetyModeCanBeDisabled(command);
                    break;
                case "S7FP.ChangeFastCommissioningEnabled":
                    result = this.ChangeFastCommissioningEnabled(command);
                    break;
                case "S7FP.ChangeFastCommissioningCompileKind":
                    result = this.ChangeFastCommissioningCompileKind(command);
                    break;
                case "S7FP.ChangeSafetyModeDeactivationTimeOut":
                    result = this.ChangeSafetyModeDeactivationTimeOut(command);
                    break;
                case "S7FP.ChangeLocalDataLength":
                    result = this.ChangeLocalDataLength(command);
                    break;
                case "S7FP.ActivateFChangelog":
                    result = this.ToggleFChangelogActive(command);
                    break;
                case "S7FP.ChangeConsistentUploadEnabled":
                    result = this.ChangeConsistentUploadEnabled(command);
                    break;
                case "S7FP.CleanCompilerGeneratedObjects":
                    result = CleanCompilerGeneratedObjects(command);
                    break;
                case "S7FP.ChangeCreateDriverIdbsWithoutPrefix":
                    result = CreateDriverIdbsWithoutPrefix(command);
                    break;
                case "S7FP.ChangeVariableCommunicationEnabled":
                    result = this.ChangeVariableCommunicationEnabled(command);
                    break;
                case "S7FP.ChangeSerialNumber":
                    result = this.ChangeSerialNumber(command);
                    break;
            }
            return result;
        }

        /// <summary>
        /// Gets the descriptions for the specified command.
        /// </summary>
        /// <param name="command">The command.</param>
        /// <param name="simpleDescr">The simple description.</param>
        /// <param name="detailedDescr">The detailed description.</param>
        /// <param name="tooltipTxt">The tooltip text.</param>
        void ICommandTarget.GetDescription(ICommand command, out MultiLanguageString simpleDescr, out MultiLanguageString detailedDescr, out MultiLanguageString tooltipTxt)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }
            // The CPU name is read before the switch, so the controller target must be resolvable
            // even for ids that fall through to the default branch. The same name is handed to
            // every localized message below.
            string cpuName = FailsafeObjectFactory.Create<ICpuBase>(GetControllerTarget(command)).Name;
            switch (command.CommandID)
            {
                case "S7FP.ChangeFromDatablockValue":
                    // One MultiLanguageString instance is assigned to all three outputs, so the
                    // simple text, the detailed text and the tooltip are identical for each id.
                    detailedDescr = simpleDescr = tooltipTxt = new MultiLanguageString(nameof(Properties.SettingCommandTarget.MsgFromDBChanged), typeof(SettingCommandTarget), cpuName);
                    break;
                case "S7FP.ChangeToDatablockValue":
                    detailedDescr = simpleDescr = tooltipTxt = new MultiLanguageString(nameof(Properties.SettingCommandTarget.MsgToDBChanged), typeof(SettingCommandTarget), cpuName);
                    break;
                case "S7FP.ChangeFromFunctionblockValue":
                    detailedDescr = simpleDescr = tooltipTxt = new MultiLanguageString(nameof(Properties.SettingCommandTarget.MsgFromFBChanged), typeof(SettingCommandTarget), cpuName);
                    break;
                case "S7FP.ChangeToFunctionblockValue":
                    detailedDescr = simpleDescr = tooltipTxt = new MultiLanguageString(nameof(Properties.SettingCommandTarget.MsgToFBChanged), typeof(SettingCommandTarget), cpuName);
                    break;
                case "S7FP.ChangeFromFunctionsValue":
                    detailedDescr = simpleDescr = tooltipTxt = new MultiLanguageString(nameof(Properties.SettingCommandTarget.MsgFormFCChanged), typeof(SettingCommandTarget), cpuName);
                    break;
                case "S7FP.ChangeToFunctionsValue":
                    detailedDescr = simpleDescr = tooltipTxt = new MultiLanguageString(nameof(Properties.SettingCommandTarget.MsgToFCChanged), typeof(SettingCommandTarget), cpuName);
                    break;
                case "S7FP.ChangeNumberBehavior":
                    detailedDescr = simpleDescr = tooltipTxt = new MultiLanguageString(nameof(Properties.SettingCommandTarget.MsgNumberBehaviorChanged), typeof(SettingCommandTarget), cpuName);
                    break;
                case "S7FP.ChangeSafetySystemVersion":
                    detailedDescr = simpleDescr = tooltipTxt = new MultiLanguageString(nameof(Properties.SettingCommandTarget.MsgChangeFailsafeBlockVersion), typeof(SettingCommandTarget), cpuName);
                    break;
                case "S7FP.ChangeSafetySystemVersionWithValidation":
                    detailedDescr = simpleDescr = tooltipTxt = new MultiLanguageString(nameof(Properties.SettingCommandTarget.MsgChangeFailsafeBlockVersionWithValidation), typeof(SettingCommandTarget), cpuName);
                    break;
                case "S7FP.ChangeSafetyModeCanBeDisabled":
                    detailedDescr = simpleDescr = tooltipTxt = new MultiLanguageString(nameof(Properties.SettingCommandTarget.MsgSafetyModeDisable), typeof(SettingCommandTarget), cpuName);
                    break;
                case "S7FP.ChangeFastCommissioningEnabled":
                    detailedDescr = simpleDescr = tooltipTxt = new MultiLanguageString(nameof(Properties.SettingCommandTarget.MsgFastCommissioningMode), typeof(SettingCommandTarget), cpuName);
                    break;
                case "S7FP.ChangeFastCommissioningCompileKind":
                    detailedDescr = simpleDescr = tooltipTxt = new MultiLanguageString(nameof(Properties.SettingCommandTarget.MsgFastCommissioningCompileKind), typeof(SettingCommandTarget), cpuName);
                    break;
                case "S7FP.ChangeLocalDataLength":
                    detailedDescr = simpleDescr = tooltipTxt = new MultiLanguageString(nameof(Properties.SettingCommandTarget.MsgLocalDataLength), typeof(SettingCommandTarget), cpuName);
                    break;
                case "S7FP.ActivateFChangelog":
                    detailedDescr = simpleDescr = tooltipTxt = new MultiLanguageString(nameof(Properties.SettingCommandTarget.MsgActivateFChangelog), typeof(SettingCommandTarget), cpuName);
                    break;
                case "S7FP.ChangeConsistentUploadEnabled":
                    detailedDescr = simpleDescr = tooltipTxt = new MultiLanguageString(nameof(Properties.SettingCommandTarget.MsgConsistentUploadEnabled), typeof(SettingCommandTarget), cpuName);
                    break;
                case "S7FP.ChangeVariableCommunicationEnabled":
                    detailedDescr = simpleDescr = tooltipTxt = new MultiLanguageString(nameof(Properties.SettingCommandTarget.MsgVariableCommunicationEnabled), typeof(SettingCommandTarget), cpuName);
                    break;
                case "S7FP.CleanCompilerGeneratedObjects":
                    detailedDescr = simpleDescr = tooltipTxt = new MultiLanguageString(nameof(Properties.SettingCommandTarget.MsgCleanCompilerGeneratedObjects), typeof(SettingCommandTarget), cpuName);
                    break;
                case "S7FP.ChangeCreateDriverIdbsWithoutPrefix":
                    detailedDescr = simpleDescr = tooltipTxt = new MultiLanguageString(nameof(Properties.SettingCommandTarget.MsgCreationOfDriverIdbWithoutPrefixEnabled), typeof(SettingCommandTarget), cpuName);
                    break;
                case "S7FP.ChangeSerialNumber":
                    detailedDescr = simpleDescr = tooltipTxt = new MultiLanguageString(nameof(Properties.SettingCommandTarget.MsgChangeSerialNumber), typeof(SettingCommandTarget), cpuName);
                    break;
                default:
                    // Any other id gets empty texts for all three outputs, through an implicit
                    // conversion from string to MultiLanguageString.
                    detailedDescr = simpleDescr = tooltipTxt = string.Empty;
                    break;
            }
        }

        /// <summary>
        /// Gets the undo behavior for the specified command.
        /// </summary>
        /// <param name="command">The command.</param>
        /// <returns>
        /// The undo behavior.
        /// </returns>
        TargetUndoBehavior ICommandTarget.GetUndoBehavior(ICommand command)
        {
            // Every command is declared undoable, whatever its id.
            return TargetUndoBehavior.Undoable;
        }

        /// <summary>
        /// Determines whether this command target is responsible for the specified command.
        /// </summary>
        /// <param name="command">The command.</param>
        /// <returns>
        /// <c>true</c> if this target is responsible; otherwise, <c>false</c>.
        /// </returns>
        bool ICommandTarget.IsResponsible(ICommand command)
        {
            // The ids below form the full set this target claims. Keep them in step with the cases
            // in Execute, which answers NotHandled for any id it has no case for.
            bool result = false;
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }
            switch (command.CommandID)
            {
                case "S7FP.ChangeFromDatablockValue":
                case "S7FP.ChangeFromFunctionsValue":
                case "S7FP.ChangeFromFunctionblockValue":
                case "S7FP.ChangeToDatablockValue":
                case "S7FP.ChangeToFunctionsValue":
                case "S7FP.ChangeToFunctionblockValue":
                case "S7FP.ChangeNumberBehavior":
                case "S7FP.ChangeSafetySystemVersion":
                case "S7FP.ChangeSafetySystemVersionWithValidation":
                case "S7FP.ChangeSafetyModeCanBeDisabled":
                case "S7FP.ChangeConsistentUploadEnabled":
                case "S7FP.CleanCompilerGeneratedObjects":
                case "S7FP.ChangeFastCommissioningEnabled":
                case "S7FP.ChangeFastCommissioningCompileKind":
                case "S7FP.ChangeSafetyModeDeactivationTimeOut":
                case "S7FP.ChangeVariableCommunicationEnabled":
                case "S7FP.ChangeLocalDataLength":
                case "S7FP.ActivateFChangelog":
                case "S7FP.ChangeSerialNumber":
                case "S7FP.ChangeCreateDriverIdbsWithoutPrefix":
                    result = true;
                    break;
            }
            return result;
        }

        /// <summary>
        /// Updates the UI for the command.
        /// </summary>
        /// <param name="command">The command whose UI info was last obtained.</param>
        /// <param name="updateUI">UI updater method.</param>
        /// <returns><c>true</c> if the update hint was handled (if false is returned a new call will be
        /// initiated using UIElement).</returns>
        bool ICommandTarget.UpdateCommandUI(ICommand command, ICommandUIUpdate updateUI)
        {
            return false;
        }

        /// <summary>
        /// The service is resolved again on every access rather than cached in a field.
        /// </summary>
        private IFailsafeData FailsafeData
        {
            get
            {
                return this.Resolve<IFailsafeData>();
            }
        }

        private IFailsafeAccessControl FailsafeAccessControl
        {
            get
            {
                return this.Resolve<IFailsafeAccessControl>();
            }
        }

        /// <summary>
        /// Reads the "FailsafeInfo" argument, which ChangeLocalDataLength uses in addition to the
        /// controller target.
        /// </summary>
        private IFailsafeInfo GetFailsafeInfo(ICommand command)
        {
            return GetArgument<IFailsafeInfo>(command, "FailsafeInfo");
        }

        /// <summary>
        /// Changes the number behavior.
        /// </summary>
        /// <param name="command">The command.</param>
        /// <returns></returns>
        private CommandResult ChangeNumberBehavior(ICommand command)
        {
            // check arguments
            ValidateArguments(command, "ControllerTarget", "Value");

            // true selects automatic block numbering and false selects manual numbering.
            var value = GetValue<bool>(command);
            var controllerTarget = GetControllerTarget(command);
            var fCpu = FailsafeObjectFactory.Create<IFCpu>(controllerTarget);
            if (value)
            {
                // first set the block number behavior to automatic to avoid a validation error against manual assigned numbers
                fCpu.FProgramSettings.BlockNumberAssignmentMode = BlockNumberAssignment.Automatic;
                // After switching to automatic, default block ranges are calculated for this CPU.
                // The manual branch only changes the mode and leaves the stored ranges as they
                // are.
                Resolve<IFEngineDlcFactory>().CreateDefaultBlockRanges().Calculate(fCpu);
            }
            else
            {
                fCpu.FProgramSettings.BlockNumberAssignmentMode = BlockNumberAssignment.Manual;
            }
            // Both branches report OK with true.
            return new CommandResult(CommandReturnCodes.OK, true);
        }

        private CommandResult ChangeNumberAreaValue(ICommand command)
        {
            // check arguments
            ValidateArguments(command, "ControllerTarget", "Value");

            // The new limit arrives as an int in "Value"; the command id decides which of the six
            // limits it replaces.
            int value = GetValue<int>(command);
            IFCpu fCpu = GetFCpuFromTarget(command);

            bool valueHasChanged = true;

            // Limits are written only in manual mode. In automatic mode nothing is stored,
            // valueHasChanged stays true, and the caller still gets OK with true.
            if (fCpu.FProgramSettings.BlockNumberAssignmentMode == BlockNumberAssignment.Manual)
            {
                switch (command.CommandID)
                {
                    case "S7FP.ChangeFromDatablockValue":
                        // Each setter returns a bool, and that flag becomes the second argument of
                        // the result instead of a fixed true.
                        valueHasChanged = this.FailsafeData.SetFailsafeNumberAreaDbFrom(fCpu, value);
                        break;
                    case "S7FP.ChangeFromFunctionblockValue":
                        valueHasChanged = this.FailsafeData.SetFailsafeNumberAreaFbFrom(fCpu, value);
                        break;
                    case "S7FP.ChangeFromFunctionsValue":
                        valueHasChanged = this.FailsafeData.SetFailsafeNumberAreaFcFrom(fCpu, value);
                        break;
                    case "S7FP.ChangeToDatablockValue":
                        valueHasChanged = this.FailsafeData.SetFailsafeNumberAreaDbTo(fCpu, value);
                        break;
                    case "S7FP.ChangeToFunctionblockValue":
                        valueHasChanged = this.FailsafeData.SetFailsafeNumberAreaFbTo(fCpu, value);
                        break;
                    case "S7FP.ChangeToFunctionsValue":
                        valueHasChanged = this.FailsafeData.SetFailsafeNumberAreaFcTo(fCpu, value);
                        break;
                    default:
                        // Reached only when an id routed here from Execute has no setter case, and
                        // only in manual mode.
                        throw new InvalidOperationException("The given command id is not supported.");
                }
            }

            return new CommandResult(CommandReturnCodes.OK, valueHasChanged);
        }

        private CommandResult ChangeVersionSettings(ICommand command)
        {
            // check arguments
            ValidateArguments(command, "ControllerTarget", "Value");

            // The version string is passed on unchecked; only ChangeVersionSettingsWithValidation
            // consults a validator first.
            string value = this.GetValue<string>(command);
            ICoreObject controllerTarget = this.GetControllerTarget(command);
            var fCpu = FailsafeObjectFactory.Create<IFCpu>(controllerTarget);
            Execute_SetSafetySystemVersion(command, fCpu, value);

            return new CommandResult(CommandReturnCodes.OK, true);
        }

        private CommandResult ChangeVersionSettingsWithValidation(ICommand command)
        {
            // check arguments
            ValidateArguments(command, "ControllerTarget", "Value");

            string normalizedVersion = this.GetValue<string>(command);
            ICoreObject controllerTarget = this.GetControllerTarget(command);
            var fCpu = FailsafeObjectFactory.Create<IFCpu>(controllerTarget);
            var settingsBlFactory = this.Resolve<ISettingsBlFactory>();
            var library = this.Resolve<IFailsafeKnowHowFactory>().LibraryKnowHowPlus;
            // The validator is built from the library know-how and this CPU, so whether a version
            // passes depends on both.
            var validator = settingsBlFactory.GetValidator(library, fCpu);
            ValidatorFeedback feedback;
            // On failure the command returns Blocked with the validator feedback as ReturnValue.
            // The version stays unchanged, and neither the cleanup nor the notification runs.
            if (!validator.IsSystemVersionValid(normalizedVersion, out feedback))
            {
                return new CommandResult(CommandReturnCodes.Blocked)
                {
                    ReturnValue = feedback
                };
            }
            Execute_SetSafetySystemVersion(command, fCpu, normalizedVersion);
            return new CommandResult(CommandReturnCodes.OK, true);
        }

        private void Execute_SetSafetySystemVersion(ICommand command, IFCpu fcpu, string version)
        {
            // GetHandler receives the CPU, so which handler writes the version can depend on that
            // CPU.
            var settingHandler = this.Resolve<ISettingsBlFactory>().GetHandler(fcpu);
            settingHandler.SetSafetyVersion(fcpu, version);

            // Cleanup runs only for plus CPUs, because the cleanup method throws
            // InvalidOperationException for any other CPU. A caller can also skip it by passing
            // true for "OptionalDisableCleanup". It runs after the version is set and before the
            // notification.
            if (fcpu.TypeInformation.IsPlus && !CleanupIsDisabledInCommand(command))
            {
                CleanCompilerGeneratedObjects(fcpu);
            }

            // The notification receives the CPU and the new version in a dictionary under the
            // string keys "FCpu" and "SafetySystemVersion". It is sent for every version change,
            // whether or not the cleanup ran.
            this.Resolve<IOpcUaSafetySystemVersionChanged>().HandleSafetySystemVersionChanged(new System.Collections.Generic.Dictionary<string, object>
            {
                { "FCpu", fcpu },
                { "SafetySystemVersion", version }
            });
        }

        private bool CleanupIsDisabledInCommand(ICommand command)
        {
            // The argument is optional. When it is absent, cleanup is not disabled; when present,
            // its bool decides, so passing false behaves like leaving it out.
            bool value;
            if(!command.Arguments.TryGetValue("OptionalDisableCleanup", out value))
            {
                return false;
            }

            return value;
        }

        private CommandResult ChangeSafetyModeCanBeDisabled(ICommand command)
        {
            // check arguments
            ValidateArguments(command, "ControllerTarget", "Value");

            bool disableAllowed = GetValue<bool>(command);
            ICoreObject controllerTarget = GetControllerTarget(command);
            // The safety mode service is fetched or created for this controller target, and the
            // same target is passed again when the flag is written.
            var service = Resolve<ISafetyModeServiceFactory>().GetOrCreateSafetyModeService(controllerTarget);
            service.SetSafetyModeCanBeDisabled(controllerTarget, disableAllowed);
            return new CommandResult(CommandReturnCodes.OK, true);
        }

        private CommandResult ChangeFastCommissioningEnabled(ICommand command)
        {
            // This command is not supported for classic plc
            var fcpu = GetFCpuFromTarget(command);
            // Classic CPUs are rejected with InvalidOperationException before the arguments are
            // validated, so this check already reads the CPU from the controller target.
            if (fcpu.TypeInformation.IsClassic)
            {
                throw new InvalidOperationException("The given command id is not supported for classic plc.");
            }

            ValidateArguments(command, "ControllerTarget", "Value");

            bool enabled = GetValue<bool>(command);
            ICoreObject controllerTarget = GetControllerTarget(command);
            var fCpu = FailsafeObjectFactory.Create<IFCpu>(controllerTarget);
            // The setting is written only when Login, called with the current WorkingContext,
            // returns a code at or below OKWithMaintenanceSwitch in the enum order. For a higher
            // code the setting stays as it was, yet the command still reports OK with true.
            if (FailsafeAccessControl.Login(fCpu, this.WorkingContext) <= FailsafeAccessControlReturnCode.OKWithMaintenanceSwitch)
            {
                fCpu.FProgramSettings.FastCommissioningEnabled = enabled;
            }

            return new CommandResult(CommandReturnCodes.OK, true);
        }

        private CommandResult ChangeFastCommissioningCompileKind(ICommand command)
        {
            // This command is not supported for classic plc
            var fcpu = GetFCpuFromTarget(command);
            // Same classic CPU rejection as for fast commissioning, done before argument
            // validation.
            if (fcpu.TypeInformation.IsClassic)
            {
                throw new InvalidOperationException("The given command id is not supported for classic plc.");
            }

            ValidateArguments(command, "ControllerTarget", "Value");

            FastCommissioningCompileKind compileKind = GetValue<FastCommissioningCompileKind>(command);
            ICoreObject controllerTarget = GetControllerTarget(command);
            var fCpu = FailsafeObjectFactory.Create<IFCpu>(controllerTarget);
            // Same login gate as for the fast commissioning flag: above OKWithMaintenanceSwitch
            // the compile kind is left unchanged, but the result is still OK.
            if (FailsafeAccessControl.Login(fCpu, this.WorkingContext) <= FailsafeAccessControlReturnCode.OKWithMaintenanceSwitch)
            {
                fCpu.FProgramSettings.FastCommissioningCompileKind = compileKind;
            }

            return new CommandResult(CommandReturnCodes.OK, true);
        }

        private CommandResult ChangeSafetyModeDeactivationTimeOut(ICommand command)
        {
            // This command is not supported for classic plc
            var fcpu = GetFCpuFromTarget(command);
            // Same classic CPU rejection as the two fast commissioning handlers.
            if (fcpu.TypeInformation.IsClassic)
            {
                throw new InvalidOperationException("The given command id is not supported for classic plc.");
            }

            ValidateArguments(command, "ControllerTarget", "Value");

            // The time-out is read as uint, and no range check is made here before it is written.
            uint deactivationTimeOut = GetValue<uint>(command);
            ICoreObject controllerTarget = GetControllerTarget(command);
            var fCpu = FailsafeObjectFactory.Create<IFCpu>(controllerTarget);
            // Same login gate: the time-out is stored only for codes at or below
            // OKWithMaintenanceSwitch, and OK with true is returned either way.
            if (FailsafeAccessControl.Login(fCpu, this.WorkingContext) <= FailsafeAccessControlReturnCode.OKWithMaintenanceSwitch)
            {
                fCpu.FProgramSettings.SafetyModeDeactivationTimeOut = deactivationTimeOut;
            }

            return new CommandResult(CommandReturnCodes.OK, true);
        }

        private CommandResult ChangeLocalDataLength(ICommand command)
        {
            // check arguments
            ValidateArguments(command, "ControllerTarget", "Value");

            var localdata = GetValue<int>(command);
            // The length is written through the FailsafeInfo argument rather than through an IFCpu
            // built from the controller target.
            IFailsafeInfo failsafeInfo = GetFailsafeInfo(command);
            // The cast requires the resolved IFailsafeData to implement IFailsafeDataInternal as
            // well; otherwise it throws InvalidCastException.
            var failsafeData = (IFailsafeDataInternal)FailsafeData;

            failsafeData.SetLocaldataLength(failsafeInfo, localdata);

            return new CommandResult(CommandReturnCodes.OK, true);
        }

        private CommandResult ToggleFChangelogActive(ICommand command)
        {
            // check arguments
            ValidateArguments(command, "ControllerTarget", "Value");

            bool isActive = this.GetValue<bool>(command);
            IFCpu fCpu = GetFCpuFromTarget(command);
            // The flag is always written. Only the log entry depends on the CPU wrapper being
            // valid.
            fCpu.FProgramSettings.IsFChangeLogActive = isActive;
            if (fCpu.IsValid)
            {
                // The change is logged under Category.SettingsChange for the encapsulated core
                // object of the CPU, whether the changelog was switched on or off.
                Resolve<IFailsafeLogService>().Get(fCpu.ExtractEncapsulatedCoreObject()).Log(Category.SettingsChange);
            }

            return new CommandResult(CommandReturnCodes.OK, true);
        }
        
        private CommandResult ChangeConsistentUploadEnabled(ICommand command)
        {
            // check arguments
            ValidateArguments(command, "ControllerTarget", "Value");

            bool isActive = this.GetValue<bool>(command);
            IFCpu fCpu = GetFCpuFromTarget(command);

            // For CPUs without consistent upload support, nothing is written or recalculated, and
            // NotHandled is returned with true as its second argument.
            if (!fCpu.IsConsistentUploadSupported)
            {
                return new CommandResult(CommandReturnCodes.NotHandled, true);
            }

            fCpu.FProgramSettings.ConsistentUploadEnabled = isActive;
            // The follow-up operations run after the write and receive the new value.
            DoAdditionalBlOperations(fCpu, isActive);

            return new CommandResult(CommandReturnCodes.OK, true);
        }

        private CommandResult ChangeSerialNumber(ICommand command)
        {
            // check arguments
            ValidateArguments(command, "ControllerTarget", "SerialNumber");

            var serialNumber = GetArgument<string>(command, "SerialNumber");
            // The flag chooses which of the at most two stored serial numbers is replaced.
            var isSecondSerialNumber = GetArgument<bool>(command, "IsSecondSerialNumber");
            var controllerTarget = this.GetControllerTarget(command);
            var fCpu = FailsafeObjectFactory.Create<IFCpu>(controllerTarget);

            IEnumerable<string> values;
            // Worked cases, with "X" as the new number. Stored ["A","B"] gives ["A","X"] with the
            // flag and ["X","B"] without it. Stored ["A"] or nothing, without the flag, gives
            // ["X"]. With the flag, a first number must already exist, because First throws on an
            // empty sequence.
            if (isSecondSerialNumber)
            {
                values = new[] { fCpu.FProgramSettings.SerialNumbers.First(), serialNumber };
            }
            else if (fCpu.FProgramSettings.SerialNumbers.Count() <= 1)
            {
                values = new[] { serialNumber };
            }
            else
            {
                values = new[]{ serialNumber, fCpu.FProgramSettings.SerialNumbers.ElementAt(1)};
            }

            // The whole sequence is replaced; this handler never stores more than two entries.
            fCpu.FProgramSettings.SerialNumbers = values;

            // SerialNumbers is read back after the write, so the log shows what the settings now
            // hold, joined with " & ", for example "X & B".
            LogSerialNumbersChange(controllerTarget, fCpu.FProgramSettings.SerialNumbers);

            return new CommandResult(CommandReturnCodes.OK, true);
        }

        private void LogSerialNumbersChange(ICoreObject controllerTarget, IEnumerable<string> serialNumbers)
        {
            this.Resolve<IFailsafeLogService>().Get(controllerTarget).Log(string.Join(" & ", serialNumbers), Category.SerialNumber);
        }

        private void DoAdditionalBlOperations(IFCpu fCpu, bool newConsistentUploadEnabledValue)
        {
            if (newConsistentUploadEnabledValue)
            {
                // Enabling marks a hardware download as required; disabling leaves that mark
                // untouched.
                this.Resolve<ICompileLoadAttributes>().SetHwDownloadRequired(fCpu.ExtractEncapsulatedCoreObject());
            }
            // Load memory of the failsafe program is recalculated on both enabling and disabling.
            FSpecificLoadmemoryRecalculator().RecalculateAndUpdateLoadMemory(fCpu.FailsafeProgram);
        }

        private IFSpecificLoadmemoryRecalculator FSpecificLoadmemoryRecalculator()
        {
            // A new recalculator is created on each call.
            return this.Resolve<IFailsafeBasicBlockLogic>().CreateFSpecificLoadmemoryRecalculator();
        }

        private CommandResult CleanCompilerGeneratedObjects(ICommand command)
        {
            // check arguments
            ValidateArguments(command, "ControllerTarget");

            var fCpu = GetFCpuFromTarget(command);
            // This command path validates only the controller target; the IFCpu overload then
            // throws for CPUs that are not plus CPUs.
            CleanCompilerGeneratedObjects(fCpu);

            return new CommandResult(CommandReturnCodes.OK, true);
        }

        private void CleanCompilerGeneratedObjects(IFCpu cpu)
        {
            if (!cpu.TypeInformation.IsPlus)
            {
                throw new InvalidOperationException("CleanCompilerGeneratedObjects is not allowed for none plus plcs.");
            }

            var progressService = Resolve<IProgressService>();
            // The progress display cannot be cancelled and counts up to 100 steps. Both its
            // caption and its text carry the CPU name.
            var progressParams = new BeginProgressParameters()
            {
                Cancelable = false,
                Caption = new MultiLanguageString(nameof(Properties.SettingCommandTarget.MsgCaptionCleanUpCompiledBlocks), typeof(SettingCommandTarget), cpu.Name).ToString(),
                Steps = 100,
                ProgressType = ProgressType.Steps,
                Text = new MultiLanguageString(nameof(Properties.SettingCommandTarget.MsgCleanUpCompiledBlocks), typeof(SettingCommandTarget), cpu.Name).ToString()
            };

            // The using block ends the progress display even when a cleanup step throws.
            using (IProgress serviceProgress = progressService.BeginProgress(progressParams))
            {
                // Orphaned coded blocks are deleted first, before the compiler-generated blocks
                // are collected.
                RemoveOrphanedCodedBlocks(cpu);

                // ToList fixes the set of blocks before any cleanup changes the program, so the
                // loop does not enumerate a sequence that is being changed.
                var blocksToClean = cpu.FailsafeProgram.GetCompilerGeneratedBlocks().ToList();
                float count = 0;
                var updateParams = new UpdateParameters()
                {
                    Step = 0,
                    Text = new MultiLanguageString(nameof(Properties.SettingCommandTarget.MsgCleanUpCompiledBlocks), typeof(SettingCommandTarget), cpu.Name).ToString()
                };
                var countOfBlocks = blocksToClean.Count();
                foreach (var block in blocksToClean)
                {
                    // Invalid blocks are not cleaned, but they are still counted below, so the
                    // progress still reaches 100.
                    if (block.IsValid)
                    {
                        this.Resolve<IBlockGenerationService>().CleanupBlock(block, CleanupStrategy.PlainCompiled);
                    }

                    count++;
                    // Worked example with 3 blocks: the steps become 33, 66 and 100, because 100 *
                    // (1/3) = 33.3 is truncated to 33. With no blocks the loop body never runs, so
                    // no division by zero happens.
                    updateParams.Step = (int)(100d * (count / countOfBlocks));
                    serviceProgress.Update(updateParams);
                }

                #region code for LooseBlockHandling
                // After the blocks are cleaned, the system folders of all coded blocks of the CPU
                // are corrected.
                Resolve<IInterfaceCommonFactory>().CreateFolderRepair().CorrectSystemFolderForAllCodedBlocks(cpu);
                #endregion

                #region code for TREF in FRL
                cpu.FailsafeProgram.Runtimegroups.ForEach(
                    t =>
                    {
                        // Only runtime groups whose frame logic blocks implement
                        // ITRefExpandoCleanUp have their TRef expando links removed; the others
                        // are skipped.
                        var cleanUp = ((t.FrameLogicBlocks as ITRefExpandoCleanUp));
                        if (cleanUp != null)
                        {
                            cleanUp.RemoveTRefExpandoLinks();
                        }
                    });
                #endregion
            }
        }

        private void RemoveOrphanedCodedBlocks(IFCpu cpu)
        {
            // Coded extension blocks that no longer have a plain block are collected and passed to
            // Delete in one call.
            Resolve<IFailsafeObjectFactory>().Delete(cpu.FailsafeProgram.GetAllFExtensionBlocks().OfType<IFCodedBlock>().Where(t => !t.HasPlainBlock));
        }

        private CommandResult CreateDriverIdbsWithoutPrefix(ICommand command)
        {
            ValidateArguments(command, "ControllerTarget");

            bool createDriverIdbsWithoutPrefix = GetValue<bool>(command);

            IFCpu fCpu = GetFCpuFromTarget(command);
            // The setting is changed only when the new value differs from the stored one. An equal
            // value returns NotHandled and triggers no module updates.
            if (createDriverIdbsWithoutPrefix != fCpu.FProgramSettings.CreationOfDriverIdbWithoutPrefixEnabled)
            {
                fCpu.FProgramSettings.CreationOfDriverIdbWithoutPrefixEnabled = createDriverIdbsWithoutPrefix;
                OnCreationOfDriverIdbWithoutPrefixEnabled(fCpu);
                return new CommandResult(CommandReturnCodes.OK, true);
            }
            else
            {
                return new CommandResult(CommandReturnCodes.NotHandled);
            }
        }

        private void OnCreationOfDriverIdbWithoutPrefixEnabled(IFCpu fCpu)
        {
            // Each F module has a change of its "Name" attribute reported to the periphery logic,
            // so the new naming setting goes through the same path as a renamed module.
            foreach (var module in fCpu.FModules)
            {
                // A new periphery logic object is created for each module.
                Resolve<IFEngineDlcFactory>().CreatePeripheryBl().HandlePeripheryAttributeChanged(fCpu.ExtractEncapsulatedCoreObject(), module.ExtractEncapsulatedCoreObject(), "Name");
            }
        }

        private CommandResult ChangeVariableCommunicationEnabled(ICommand command)
        {
            // check arguments
            ValidateArguments(command, "ControllerTarget", "Value");

            bool isActive = this.GetValue<bool>(command);
            IFCpu fCpu = GetFCpuFromTarget(command);
            // The flag is written directly, with no login check, logging or follow-up work.
            fCpu.FProgramSettings.VariableCommunicationEnabled = isActive;

            return new CommandResult(CommandReturnCodes.OK, true);
        }
    }
}
