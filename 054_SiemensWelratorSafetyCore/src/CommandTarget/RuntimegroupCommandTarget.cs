using System;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.CommonLib.Interface;
using Siemens.Welrator.Safety.Core.CommandTarget.Base;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Compiler;
using static Siemens.Welrator.Safety.Interface.Dlcs;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Model;
using ICoreObject = Siemens.Automation.ObjectFrame.ICoreObject;

namespace Siemens.Welrator.Safety.Core.CommandTarget
{

    /// <summary>
    /// Command target for runtime group editing. Commands are dispatched by CommandID through the
    /// tables filled in OnPostAttach, and undo is handled by the target itself.
    /// </summary>
    internal class RuntimegroupCommandTarget : CommandTargetBase, ICommandTarget
    {
        #region Private Fields

        private Dictionary<string, Func<ICommand, CommandResult>> m_ExecutionDictionary;
        private Dictionary<string, string> m_ResourceDictionary;

        #endregion Private Fields


        #region Constructor

        /// <summary>
        /// Hides constructor.
        /// </summary>
        private RuntimegroupCommandTarget()
        {
        }

        #endregion Constructor

        #region Protected methods

        /// <summary>
        /// Method to create the internal resource map for undo redo descriptions
        /// </summary>
        protected override void OnPostAttach()
        {
            // Services are registered before the tables are built; the handlers resolve them
            // lazily through Resolve<T>().
            Register<ICodeBlockTemplateGenerator>(Dlcs.CodeBlockTemplateGenerator);
            Register<IRuntimegroupBlFactory, RuntimegroupBlFactory>();
            Register<IRuntimegroupLogic>(Dlcs.RuntimegroupLogic);

            // Resource IDs for undo descriptions, keyed by CommandID. A command missing here still
            // executes, but GetDescription returns empty strings for it.
            m_ResourceDictionary = new Dictionary<string, string>();
            m_ResourceDictionary.Add("S7FP.ChangeRuntimegroupMaxCycletime", "MsgMaxCycletimeChanged");
            m_ResourceDictionary.Add("S7FP.ChangeRuntimegroupMaxCycletimeWithValidation", "MsgChangeMaxCycletimeWithValidation");
            m_ResourceDictionary.Add("S7FP.CreateRuntimegroup", "MsgRuntimegroupCreated");
            m_ResourceDictionary.Add("S7FP.DeleteRuntimegroup", "MsgRuntimegroupDeleted");
            m_ResourceDictionary.Add("S7FP.ChangeCallingBlock", "MsgChangeCallingBlock");
            m_ResourceDictionary.Add("S7FP.ChangeCommunicationBlock", "MsgChangeCommunicationBlock");
            m_ResourceDictionary.Add("S7FP.ChangeIDB", "MsgChangeInstanceDataBlock");
            m_ResourceDictionary.Add("S7FP.ChangeMainSafetyBlock", "MsgChangeMainSafetyBlock");
            m_ResourceDictionary.Add("S7FP.ChangePreProcessingBlock", "MsgChangePreProcessingBlock");
            m_ResourceDictionary.Add("S7FP.ChangePreProcessingBlockWithValidation", "MsgChangePreProcessingBlockWithValidation");
            m_ResourceDictionary.Add("S7FP.ChangePostProcessingBlock", "MsgChangePostProcessingBlock");
            m_ResourceDictionary.Add("S7FP.ChangePostProcessingBlockWithValidation", "MsgChangePostProcessingBlockWithValidation");
            m_ResourceDictionary.Add("S7FP.AddCommunicationBlock", "MsgAddCommunicationBlock");
            m_ResourceDictionary.Add("S7FP.RemoveCommunicationBlock", "MsgRemoveCommunicationBlock");
            m_ResourceDictionary.Add("S7FP.ChangeRuntimegroupName", "MsgChangeRuntimegroupName");
            m_ResourceDictionary.Add("S7FP.ChangeFobName", "MsgChangeFobName");
            m_ResourceDictionary.Add("S7FP.ChangeFobSubType", "MsgChangeFobSubType");
            m_ResourceDictionary.Add("S7FP.ChangeFobNumber", "MsgChangeFobNumber");
            m_ResourceDictionary.Add("S7FP.ChangeFobNumberWithValidation", "MsgChangeFobNumberWithValidation");
            m_ResourceDictionary.Add("S7FP.ChangeFobCycletime", "MsgChangeFobCycletime");
            m_ResourceDictionary.Add("S7FP.ChangeFobCycletimeWithValidation", "MsgChangeFobCycletimeWithValidation");
            m_ResourceDictionary.Add("S7FP.ChangeFobPhaseshift", "MsgChangeFobPhaseshift");
            m_ResourceDictionary.Add("S7FP.ChangeFobPhaseshiftWithValidation", "MsgChangeFobPhaseshiftWithValidation");
            m_ResourceDictionary.Add("S7FP.ChangeFobPriority", "MsgChangeFobPriority");
            m_ResourceDictionary.Add("S7FP.ChangeFobPriorityWithValidation", "MsgChangeFobPriorityWithValidation");
            m_ResourceDictionary.Add("S7FP.ChangeRtgSysinfoName", "MsgChangeRtgSysinfoName");
            m_ResourceDictionary.Add("S7FP.ChangeRtgSysinfoNameWithValidation", "MsgChangeRtgSysinfoNameWithValidation");
            m_ResourceDictionary.Add("S7FP.ChangeRuntimegroupWarnCycletime", "MsgWarnCycletimeChanged");
            m_ResourceDictionary.Add("S7FP.ChangeRuntimegroupWarnCycletimeWithValidation", "MsgChangeWarnCycletimeWithValidation");
            m_ResourceDictionary.Add("S7FP.GenerateGlobalFIOStatusBlock", "MsgGenerateGlobalFIOStatusBlock");

            // Every key in this table is a command this target accepts; IsResponsible and Execute
            // read only this table, so a new command must be added here.
            m_ExecutionDictionary = new Dictionary<string, Func<ICommand, CommandResult>>();
            m_ExecutionDictionary.Add("S7FP.CreateRuntimegroup", CreateRuntimegroup);
            m_ExecutionDictionary.Add("S7FP.DeleteRuntimegroup", DeleteRuntimegroup);
            m_ExecutionDictionary.Add("S7FP.ChangeCallingBlock", ChangeCallingBlock);
            m_ExecutionDictionary.Add("S7FP.ChangeFobSubType", ChangeFobSubType);
            m_ExecutionDictionary.Add("S7FP.ChangeCommunicationBlock", ChangeCommunicationBlock);
            m_ExecutionDictionary.Add("S7FP.ChangeIDB", ChangeIDB);
            m_ExecutionDictionary.Add("S7FP.ChangeMainSafetyBlock", ChangeMainSafetyBlock);
            m_ExecutionDictionary.Add("S7FP.ChangePreProcessingBlock", ChangePreProcessingBlock);
            m_ExecutionDictionary.Add("S7FP.ChangePreProcessingBlockWithValidation", ChangePreProcessingBlockWithValidation);
            m_ExecutionDictionary.Add("S7FP.ChangePostProcessingBlock", ChangePostProcessingBlock);
            m_ExecutionDictionary.Add("S7FP.ChangePostProcessingBlockWithValidation", ChangePostProcessingBlockWithValidation);
            m_ExecutionDictionary.Add("S7FP.AddCommunicationBlock", AddCommunicationBlock);
            m_ExecutionDictionary.Add("S7FP.RemoveCommunicationBlock", RemoveCommunicationBlock);
            m_ExecutionDictionary.Add("S7FP.ChangeRuntimegroupName", ChangeRuntimegroupName);
            m_ExecutionDictionary.Add("S7FP.ChangeRuntimegroupMaxCycletime", ChangeRuntimegroupMaxCycletime);
            m_ExecutionDictionary.Add("S7FP.ChangeRuntimegroupMaxCycletimeWithValidation", ChangeRuntimegroupMaxCycletimeWithValidation);
            m_ExecutionDictionary.Add("S7FP.ChangeFobCycletime", ChangeFobCycletime);
            m_ExecutionDictionary.Add("S7FP.ChangeFobCycletimeWithValidation", ChangeFobCycletimeWithValidation);
            m_ExecutionDictionary.Add("S7FP.ChangeFobPhaseshift", ChangeFobPhaseshift);
            m_ExecutionDictionary.Add("S7FP.ChangeFobPhaseshiftWithValidation", ChangeFobPhaseshiftWithValidation);
            m_ExecutionDictionary.Add("S7FP.ChangeFobPriority", ChangeFobPriority);
            m_ExecutionDictionary.Add("S7FP.ChangeFobPriorityWithValidation", ChangeFobPriorityWithValidation);
            m_ExecutionDictionary.Add("S7FP.ChangeFobName", ChangeFobName);
            m_ExecutionDictionary.Add("S7FP.ChangeFobNumber", ChangeFobNumber);
            m_ExecutionDictionary.Add("S7FP.ChangeFobNumberWithValidation", ChangeFobNumberWithValidation);
            m_ExecutionDictionary.Add("S7FP.ChangeRtgSysinfoName", ChangeRtgSysinfoName);
            m_ExecutionDictionary.Add("S7FP.ChangeRtgSysinfoNameWithValidation", ChangeRtgSysinfoNameWithValidation);
            m_ExecutionDictionary.Add("S7FP.ChangeRuntimegroupWarnCycletime", ChangeRuntimegroupWarnCycleTime);
            m_ExecutionDictionary.Add("S7FP.ChangeRuntimegroupWarnCycletimeWithValidation", ChangeRuntimegroupWarnCycleTimeWithValidation);
            m_ExecutionDictionary.Add("S7FP.GenerateGlobalFIOStatusBlock", GenerateGlobalFIOStatusBlock);
        }

        #endregion Protected methods

        #region ICommandTarget members

        /// <summary>
        /// Not supported.
        /// </summary>
        string ICommandTarget.CreateMacro(ICommand command)
        {
            return null;
        }

        CommandResult ICommandTarget.Execute(ICommand command)
        {
            if (command == null)
                throw new ArgumentNullException(nameof(command));

            // Unknown command IDs give MismatchingParameters instead of throwing, so a caller that
            // skipped IsResponsible still gets a result.
            return m_ExecutionDictionary.ContainsKey(command.CommandID)
                ? m_ExecutionDictionary[command.CommandID](command)
                : new CommandResult(CommandReturnCodes.MismatchingParameters);
        }

        /// <summary>
        /// Gets the description of the specified command.
        /// </summary>
        /// <param name="command">The command.</param>
        /// <param name="simpleDescription">The simple description.</param>
        /// <param name="detailedDescription">The detailed description.</param>
        /// <param name="tooltipText">The tooltip text.</param>
        /// <exception cref="ArgumentNullException">Thrown when the input command is null.</exception>
        void ICommandTarget.GetDescription(ICommand command, out MultiLanguageString simpleDescription, out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText)
        {
            if (command == null)
                throw new ArgumentNullException(nameof(command));

            var runtimegroupName = GetDescriptiveRuntimegroupNameFromCommand(command);

            if (m_ResourceDictionary.ContainsKey(command.CommandID))
            {
                var resourceId = m_ResourceDictionary[command.CommandID];
                // The runtime group name is the only format argument for every resource string,
                // whichever command it is.
                detailedDescription = GetMultilanguageString(resourceId, runtimegroupName );
                simpleDescription = detailedDescription;
                tooltipText = detailedDescription;
                return;
            }

            // A chained assignment gives all three outputs the same empty value, so out parameters
            // are always set.
            detailedDescription = simpleDescription = tooltipText = string.Empty;
        }

        /// <summary>
        /// Gets the undo behavior of the target.
        /// </summary>
        TargetUndoBehavior ICommandTarget.GetUndoBehavior(ICommand command)
        {
            return TargetUndoBehavior.UseTargetUndo;
        }

        /// <summary>
        /// Gets whether given command is supported by the ICommandTarget implementation.
        /// </summary>
        /// <param name="command">The command.</param>
        /// <exception cref="ArgumentNullException">Thrown when the input command is null.</exception>
        bool ICommandTarget.IsResponsible(ICommand command)
        {
            if (command == null)
                throw new ArgumentNullException(nameof(command));

            return m_ExecutionDictionary.ContainsKey(command.CommandID);
        }

        /// <summary>
        /// Not supported.
        /// </summary>
        bool ICommandTarget.UpdateCommandUI(ICommand command, ICommandUIUpdate updateUI)
        {
            return false;
        }

        #endregion ICommandTarget members

        #region Get FailsafeObjectFactory methods

        /// <summary>
        /// Gets the <see cref="IFRuntimegroup"/> from the command arguments.
        /// </summary>
        /// <param name="command"></param>
        /// <returns></returns>
        private IFRuntimegroup GetFRuntimegroup(ICommand command)
        {
            return GetArgument<IFRuntimegroup>(command, "FRuntimegroup");
        }

        /// <summary>
        /// Gets the <see cref="IFRuntimegroup"/> from the command arguments.
        /// </summary>
        /// <param name="command"></param>
        /// <returns></returns>
        private IFRuntimegroup GetFRuntimegroupFromInfo(ICommand command)
        {
            return FailsafeObjectFactory.Create<IFRuntimegroup>(GetRuntimegroupInfoCore(command));
        }

        /// <summary>
        /// Gets the <see cref="ICoreObject"/> from the command arguments.
        /// </summary>
        /// <param name="command"></param>
        /// <returns></returns>
        private ICoreObject GetRuntimegroupInfoCore(ICommand command)
        {
            return GetArgument<IRuntimegroupInfo>(command, "RuntimegroupInfo").CoreObject;
        }

        /// <summary>
        /// Gets the runtimegroup name from the command arguments.
        /// </summary>
        /// <param name="command"></param>
        /// <returns></returns>
        private string GetRuntimegroupName(ICommand command)
        {
            return GetArgument<string>(command, "RuntimegroupName");
        }

        /// <summary>
        /// Gets the <see cref="IFSharedDataBlock"/> from the command arguments.
        /// </summary>
        /// <param name="command"></param>
        /// <returns></returns>
        private IFSharedDataBlock GetDataBlock(ICommand command)
        {
            return FailsafeObjectFactory.Create<IFSharedDataBlock>(GetArgument<IDataBlock>(command, "DataBlock").CoreObject);
        }

        /// <summary>
        /// Gets the IDB.
        /// </summary>
        private IFInstanceDataBlock GetFInstanceDataBlock(ICommand command)
        {
            return GetArgument<IFInstanceDataBlock>(command, "IDB");
        }

        /// <summary>
        /// Gets the IDB for block.
        /// </summary>
        private IFInstanceDataBlock GetIdb(ICommand command)
        {
            return FailsafeObjectFactory.Create<IFInstanceDataBlock>(GetArgument<IBlock>(command, "IDB").CoreObject);
        }

        /// <summary>
        /// Gets the cycle time.
        /// </summary>
        private int GetCycleTime(ICommand command)
        {
            return GetArgument<int>(command, "CycleTime");
        }

        /// <summary>
        /// Gets the maximum cycle time.
        /// </summary>
        private int GetMaxCycleTime(ICommand command)
        {
            return GetArgument<int>(command, "MaxCycleTime");
        }

        /// <summary>
        /// Gets the warn cycle time.
        /// </summary>
        private int GetWarnCycleTime(ICommand command)
        {
            return GetArgument<int>(command, "WarnCycleTime");
        }

        /// <summary>
        /// Gets the <see cref="IFCyclicInterruptOrganisationBlock"/>.
        /// </summary>
        private IFCyclicInterruptOrganisationBlock GetFCyclicInterruptOrganisationBlock(ICommand command)
        {
            return GetArgument<IFCyclicInterruptOrganisationBlock>(command, "ArgumentFob");
        }

        /// <summary>
        /// Gets the <see cref="int"/> phase shift.
        /// </summary>
        private int GetFobPhaseshift(ICommand command)
        {
            return GetArgument<int>(command, "ArgumentFobPhaseshift");
        }

        /// <summary>
        /// Gets the <see cref="int"/> priority.
        /// </summary>
        private int GetFobPriority(ICommand command)
        {
            return GetArgument<int>(command, "ArgumentFobPriority");
        }

        /// <summary>
        /// Gets the <see cref="string"/> fob name.
        /// </summary>
        private string GetFobName(ICommand command)
        {
            return GetArgument<string>(command, "ArgumentFobName");
        }

        /// <summary>
        /// Gets the <see cref="int"/> fob number.
        /// </summary>
        private int GetFobNumber(ICommand command)
        {
            return GetArgument<int>(command, "ArgumentFobNumber");
        }

        /// <summary>
        /// Gets the <see cref="IFOrganisationBlock"/>.
        /// </summary>
        private IFOrganisationBlock GetFOrganisationBlock(ICommand command)
        {
            return GetArgument<IFOrganisationBlock>(command, "ArgumentFob");
        }

        /// <summary>
        /// Gets the <see cref="IFBlock"/>.
        /// </summary>
        private IFBlock GetRtgSysInfo(ICommand command)
        {
            return GetArgument<IFBlock>(command, "ArgumentRtgSysinfo");
        }

        /// <summary>
        /// Gets the <see cref="string"/>.
        /// </summary>
        private string GetRtgSysInfoName(ICommand command)
        {
            return GetArgument<string>(command, "ArgumentRtgSysinfoName");
        }

        /// <summary>
        /// Gets the <see cref="string"/>.
        /// </summary>
        private string GetFobSubtype(ICommand command)
        {
            return GetArgument<string>(command, "OBSubType");
        }

        /// <summary>
        /// Gets the <see cref="IFBlock"/> for the main safety block.
        /// </summary>
        private IFBlock GetMainSafetyBlock(ICommand command)
        {
            return FailsafeObjectFactory.Create<IFBlock>(GetArgument<IBlock>(command, "MainSafetyBlock").CoreObject);
        }

        /// <summary>
        /// Gets the <see cref="IOfflineBlockBase"/>
        /// </summary>
        private IOfflineBlockBase GetCallingBlock(ICommand command)
        {
            return FailsafeObjectFactory.Create<IOfflineBlockBase>(GetArgument<IBlock>(command, "CallingBlock").CoreObject);
        }

        /// <summary>
        /// Gets the <see cref="IRuntimegroupManager"/> from the <see cref="IFCpu"/>.
        /// </summary>
        private IRuntimegroupManager GetRuntimegroupManager(IFCpu fCpu)
        {
            return Resolve<IRuntimegroupBlFactory>().CreateRuntimegroupManager(fCpu);
        }

        /// <summary>
        /// Gets the <see cref="IRuntimegroupManager"/>.
        /// </summary>
        private IRuntimegroupManager GetRuntimegroupManager(IFRuntimegroup fRuntimegroup)
        {
            return GetRuntimegroupManager(fRuntimegroup.FCpu);
        }

        #endregion Get FailsafeObjectFactory methods

        #region Get Command arguments methods 

        /// <summary>
        /// Gets the runtimegroup name from command arguments.
        /// </summary>
        private string GetDescriptiveRuntimegroupNameFromCommand(ICommand command)
        {
            if (AreArgumentsValid(command, "FRuntimegroup"))
            {
                var fRuntimegroup = GetFRuntimegroup(command);
                // A wrapper can still be present after its group is gone; IsValid keeps Name from
                // being read on a dead object.
                if (fRuntimegroup.IsValid)
                    return fRuntimegroup.Name;
            }

            if (AreArgumentsValid(command, "RuntimegroupInfo"))
            {
                var coreObject = GetRuntimegroupInfoCore(command);
                // Deleted or IsTRef core objects are skipped before the wrapper is built, so undo
                // descriptions after a delete fall through to the name argument.
                if (coreObject != null && !coreObject.IsDeleted && !coreObject.IsTRef)
                    return FailsafeObjectFactory.Create<IFRuntimegroup>(coreObject).Name;
            }

            if (AreArgumentsValid(command, "RuntimegroupName"))
            {
                return GetArgument<string>(command, "RuntimegroupName");
            }

            return string.Empty;
        }

        #endregion Get Command arguments methods

        #region Helper methods 

        /// <summary>
        /// Gets the multilanguage string.
        /// </summary>
        private MultiLanguageString GetMultilanguageString(string resourceId, params object[] parameters)
        {
            // Resources are looked up in the assembly of RuntimegroupLogic, so the message IDs
            // above must exist there.
            return new MultiLanguageString(resourceId, typeof(RuntimegroupLogic), parameters);
        }

        #endregion Helper methods

        #region Runtimegroup Operations

        /// <summary>
        /// S7FP.ChangeRuntimegroupMaxCycletime:
        /// This command changes the maximum cycle time of an existing runtimegroup.
        /// </summary>
        private CommandResult ChangeRuntimegroupMaxCycletime(ICommand command)
        {
            ValidateArguments(command, "MaxCycleTime", "RuntimegroupInfo");

            var fRuntimegroup = GetFRuntimegroupFromInfo(command);
            fRuntimegroup.MaximumCycletime = GetMaxCycleTime(command);

            return new CommandResult(CommandReturnCodes.Success, true);
        }

        /// <summary>
        /// S7FP.ChangeRuntimegroupMaxCycletimeWithValidation:
        /// This command changes the maximum runtime value of an existing runtimegroup
        /// after additionally validating the specified runtime value.
        /// </summary>
        /// <param name="command"></param>
        /// <returns></returns>
        private CommandResult ChangeRuntimegroupMaxCycletimeWithValidation(ICommand command)
        {
            ValidateArguments(command, "MaxCycleTime", "RuntimegroupInfo");

            var fRuntimegroup = GetFRuntimegroupFromInfo(command);
            var maxCycleTime = GetMaxCycleTime(command);

            // The value is written only after the validator accepts it; on failure the group is
            // left unchanged and the validator feedback is returned as ReturnValue.
            if (!Resolve<IRuntimegroupLogic>().Validator().IsValidMaxCycleTime(fRuntimegroup, maxCycleTime, out var validatorFeedback))
                return new CommandResult(CommandReturnCodes.InvalidParameterValue) { ReturnValue = validatorFeedback };

            fRuntimegroup.MaximumCycletime = maxCycleTime;
            return new CommandResult(CommandReturnCodes.Success, true);

        }

        /// <summary>
        /// S7FP.CreateRuntimegroup:
        /// This command adds a new runtimegroup to a CPU.
        /// </summary>
        /// <param name="command">A command = S7FP.CreateRuntimegroup.</param>
        /// <returns>Returns false if the input arguments are invalid or the controller does not 
        /// support runtimegroups otherwise true.</returns>
        private CommandResult CreateRuntimegroup(ICommand command)
        {
            ValidateArguments(command,
                "ControllerTarget");

            var runtimegroupManager = GetRuntimegroupManager(GetFCpuFromTarget(command));

            // The manager's result from CreateRuntimegroup is passed on as the return value; the
            // code returns Success even when that result reports a failure.
            return new CommandResult(CommandReturnCodes.Success, runtimegroupManager.CreateRuntimegroup(command.Arguments));
        }

        /// <summary>
        /// S7FP.DeleteRuntimegroup:
        /// This command deletes an existing runtimegroup.
        /// </summary>
        /// <param name="command">A command = S7FP.DeleteRuntimegroup.</param>
        private CommandResult DeleteRuntimegroup(ICommand command)
        {
            ValidateArguments(command,
                "RuntimegroupInfo");

            var fRuntimegroup = GetFRuntimegroupFromInfo(command);

            var runtimegroupManager = GetRuntimegroupManager(fRuntimegroup);

            return new CommandResult(CommandReturnCodes.Success, runtimegroupManager.RemoveRuntimegroup(fRuntimegroup));
        }

        /// <summary>
        /// S7FP.ChangeCallingBlock:
        /// This command changes the calling ob of an existing runtimegroup.
        /// </summary>
        /// <param name="command">A command = S7FP.ChangeCallingBlock.</param>
        private CommandResult ChangeCallingBlock(ICommand command)
        {
            ValidateArguments(command,
                "RuntimegroupInfo",
                "CallingBlock");

            var fRuntimegroup = GetFRuntimegroupFromInfo(command);
            var runtimegroupManager = GetRuntimegroupManager(fRuntimegroup);

            var returnEnumValue = runtimegroupManager.ChangeRuntimegroupCyclicInterrupt(fRuntimegroup, GetCallingBlock(command));

            return new CommandResult(CommandReturnCodes.Success, returnEnumValue);
        }

        /// <summary>
        /// S7FP.ChangeFobSubType:
        /// This command changes the subtype of the calling ob of an existing runtimegroup.
        /// </summary>
        /// <param name="command">A command = S7FP.ChangeFobSubType.</param>
        private CommandResult ChangeFobSubType(ICommand command)
        {
            ValidateArguments(command,
                "FRuntimegroup",
                "OBSubType");

            var fRuntimegroup = GetFRuntimegroup(command);
            var obSubType = GetFobSubtype(command);

            var runtimegroupManager = GetRuntimegroupManager(fRuntimegroup);

            var returnEnumValue = runtimegroupManager.ChangeFobSubtype(fRuntimegroup, obSubType);

            return new CommandResult(CommandReturnCodes.Success, returnEnumValue);
        }

        /// <summary>
        /// S7FP.ChangeMainSafetyBlock:
        /// This command changes the main program block of an existing runtimegroup.
        /// </summary>
        /// <param name="command">A command = S7FP.ChangeMainSafetyBlock.</param>
        private CommandResult ChangeMainSafetyBlock(ICommand command)
        {
            ValidateArguments(command,
                "RuntimegroupInfo",
                "MainSafetyBlock");

            var fBlock = GetMainSafetyBlock(command);
            var fRuntimegroup = GetFRuntimegroupFromInfo(command);
            var runtimegroupManager = GetRuntimegroupManager(fRuntimegroup);

            var returnEnumValue = runtimegroupManager.ChangeRuntimegroupSafetyMain(fRuntimegroup, fBlock);

            return new CommandResult(CommandReturnCodes.Success, returnEnumValue);
        }

        /// <summary>
        /// S7FP.ChangeIDB:
        /// This command changes the instance data block of an existing runtimegroup.
        /// </summary>
        /// <param name="command">A command = S7FP.ChangeIDB.</param>
        private CommandResult ChangeIDB(ICommand command)
        {
            // Two argument forms are accepted. When "RuntimegroupInfo" is present, "IDB" is read
            // as an IBlock and wrapped. Otherwise "FRuntimegroup" and an "IDB" that is already an
            // IFInstanceDataBlock are expected.
            if (AreArgumentsValid(command, "RuntimegroupInfo"))
            {
                var fRuntimegroup = GetFRuntimegroupFromInfo(command);
                var runtimegroupManager = GetRuntimegroupManager(fRuntimegroup);
                var returnEnumValue = runtimegroupManager.ChangeRuntimegroupSafetyMainIDB(fRuntimegroup, GetIdb(command));
                return new CommandResult(CommandReturnCodes.Success, returnEnumValue);
            }

            var fRuntimegroup2 = GetFRuntimegroup(command);
            var fIdb = GetFInstanceDataBlock(command);
            var runtimegroupManager2 = GetRuntimegroupManager(fRuntimegroup2);
            var returnEnumValue2 = runtimegroupManager2.ChangeRuntimegroupSafetyMainIDB(fRuntimegroup2, fIdb);
            return new CommandResult(CommandReturnCodes.Success, returnEnumValue2);
        }

        /// <summary>
        /// S7FP.ChangePreProcessingBlock:
        /// This command changes the preprocessing block of an existing runtimegroup.
        /// </summary>
        /// <param name="command">A command = S7FP.ChangePreProcessingBlock.</param>
        private CommandResult ChangePreProcessingBlock(ICommand command)
        {
            // This call validates "RuntimegroupInfo" and the block argument, so it has to run
            // before GetFRuntimegroupFromInfo.
            var fBlock = GetProcessingBlock(command, "PreProcessingBlock");

            var fRuntimegroup = GetFRuntimegroupFromInfo(command);
            var runtimegroupManager = GetRuntimegroupManager(fRuntimegroup);

            runtimegroupManager.ChangeRuntimegroupPreProcessingBlock(fRuntimegroup, fBlock);
            return new CommandResult(CommandReturnCodes.Success, true);
        }

        /// <summary>
        /// S7FP.ChangePreProcessingBlockWithValidation:
        /// This command changes the preprocessing block of an existing runtimegroup
        /// after additionally validating the specified block name.
        /// </summary>
        /// <param name="command">A command = S7FP.ChangePreProcessingBlockWithValidation.</param>
        private CommandResult ChangePreProcessingBlockWithValidation(ICommand command)
        {
            // The validating variant takes a block name instead of a block; the validator resolves
            // the name into the block that gets assigned.
            var processingBlockName = GetProcessingBlockName(command, "PreProcessingBlock");

            var fRuntimegroup = GetFRuntimegroupFromInfo(command);
            var runtimegroupManager = GetRuntimegroupManager(fRuntimegroup);

            if (!Resolve<IRuntimegroupLogic>().Validator().IsValidProcessingBlock(fRuntimegroup, processingBlockName, out var processingBlock, out var validatorFeedback))
                return new CommandResult(CommandReturnCodes.InvalidParameterValue) { ReturnValue = validatorFeedback };

            runtimegroupManager.ChangeRuntimegroupPreProcessingBlock(fRuntimegroup, processingBlock);

            return new CommandResult(CommandReturnCodes.Success, true);

        }

        /// <summary>
        /// S7FP.ChangePostProcessingBlock:
        /// This command changes the postprocessing block of an existing runtimegroup.
        /// </summary>
        /// <param name="command">A command = S7FP.ChangePostProcessingBlock.</param>
        private CommandResult ChangePostProcessingBlock(ICommand command)
        {
            var fBlock = GetProcessingBlock(command, "PostProcessingBlock");

            var fRuntimegroup = GetFRuntimegroupFromInfo(command);
            var runtimegroupManager = GetRuntimegroupManager(fRuntimegroup);

            runtimegroupManager.ChangeRuntimegroupPostProcessingBlock(fRuntimegroup, fBlock);
            return new CommandResult(CommandReturnCodes.Success, true);
        }

        /// <summary>
        /// S7FP.ChangePostProcessingBlockWithValidation:
        /// This command changes the postprocessing block of an existing runtimegroup
        /// after additionally validating the specified block name.
        /// </summary>
        /// <param name="command">A command = S7FP.ChangePostProcessingBlockWithValidation.</param>
        private CommandResult ChangePostProcessingBlockWithValidation(ICommand command)
        {
            var processingBlockName = GetProcessingBlockName(command, "PostProcessingBlock");

            var fRuntimegroup = GetFRuntimegroupFromInfo(command);
            var runtimegroupManager = GetRuntimegroupManager(fRuntimegroup);

            if (!Resolve<IRuntimegroupLogic>().Validator().IsValidProcessingBlock(fRuntimegroup, processingBlockName, out var processingBlock, out var validatorFeedback))
                return new CommandResult(CommandReturnCodes.InvalidParameterValue) { ReturnValue = validatorFeedback };

            runtimegroupManager.ChangeRuntimegroupPostProcessingBlock(fRuntimegroup, processingBlock);

            return new CommandResult(CommandReturnCodes.Success, true);
        }

        /// <summary>
        /// Gets the <see cref="ICodeBlockBase"/> processing block.
        /// </summary>
        private ICodeBlockBase GetProcessingBlock(ICommand command, string commandArguments)
        {
            // A present but null block argument gives a null block, which the manager receives as
            // is.
            ValidateArguments(command, "RuntimegroupInfo", commandArguments);

            ICodeBlockBase processingBlock = null;
            var logicBlock = GetArgument<IBlock>(command, commandArguments);

            if (logicBlock != null)
                processingBlock = FailsafeObjectFactory.Create<ICodeBlockBase>(logicBlock.CoreObject);

            return processingBlock;
        }

        /// <summary>
        /// Gets the <see cref="string"/> processing block name.
        /// </summary>
        private string GetProcessingBlockName(ICommand command, string commandArguments)
        {
            ValidateArguments(command, "RuntimegroupInfo", commandArguments);
            return GetArgument<string>(command, commandArguments);
        }

        #endregion

        #region Communication Operations

        /// <summary>
        /// S7FP.ChangeCommunicationBlock:
        /// This command changes the communication DB of an existing runtimegroup.
        /// </summary>
        /// <param name="command">A command = S7FP.ChangeCommunicationBlock.</param>
        private CommandResult ChangeCommunicationBlock(ICommand command)
        {
            ValidateArguments(command,
                "RuntimegroupInfo",
                "DataBlock");

            var returnEnumvalue = false;

            var fRuntimegroup = GetFRuntimegroupFromInfo(command);
            var runtimegroupManager = GetRuntimegroupManager(fRuntimegroup);

            // With no communication there is nothing to change, so the result is false while the
            // code is still Success.
            if (fRuntimegroup.HasCommunication)
            {
                returnEnumvalue = runtimegroupManager.ChangeRuntimegroupCommunication(
                    fRuntimegroup.Communication,
                    GetDataBlock(command));
            }
            return new CommandResult(CommandReturnCodes.Success, returnEnumvalue);

        }

        /// <summary>
        /// S7FP.AddCommunicationBlock.
        /// This command adds a communication DB to an existing runtimegroup.
        /// </summary>
        /// <param name="command">A command = S7FP.AddCommunicationBlock.</param>
        private CommandResult AddCommunicationBlock(ICommand command)
        {
            ValidateArguments(command,
                "RuntimegroupInfo",
                "DataBlock");

            var fRuntimegroup = GetFRuntimegroupFromInfo(command);
            var runtimegroupManager = GetRuntimegroupManager(fRuntimegroup);

            var runtimegroupCommunication = runtimegroupManager.AddRuntimegroupCommunication(
                fRuntimegroup,
                GetDataBlock(command));

            // Hands back the attribute set of the new communication's core object instead of the
            // wrapper.
            return new CommandResult(CommandReturnCodes.Success, ((IFObject)runtimegroupCommunication).ExtractEncapsulatedCoreObject().GetAttributeSet<IRuntimegroupCommunicationInfo>());
        }

        /// <summary>
        /// S7FP.RemoveCommunicationBlock.
        /// This command removes the communication DB from an existing runtimegroup.
        /// </summary>
        /// <param name="command">A command = S7FP.RemoveCommunicationBlock.</param>
        private CommandResult RemoveCommunicationBlock(ICommand command)
        {
            ValidateArguments(command,
                "RuntimegroupInfo");

            var fRuntimegroup = GetFRuntimegroupFromInfo(command);

            var returnEnumvalue = false;
            var runtimegroupManager = GetRuntimegroupManager(fRuntimegroup);

            // Removing is skipped when the group has no communication; the result is then false.
            if (fRuntimegroup.HasCommunication)
            {
                returnEnumvalue = runtimegroupManager.RemoveRuntimegroupCommunication(fRuntimegroup.Communication);
            }

            return new CommandResult(CommandReturnCodes.Success, returnEnumvalue);
        }

        #endregion

        #region Rtg Sysinfo Operations

        /// <summary>
        /// S7FP.ChangeRuntimegroupName:
        /// This command changes the name of an existing runtimegroup.
        /// </summary>
        /// <param name="command">A command = S7FP.ChangeRuntimegroupName.</param>
        private CommandResult ChangeRuntimegroupName(ICommand command)
        {
            ValidateArguments(command, "FRuntimegroup", "RuntimegroupName");
            GetArgument<IFRuntimegroup>(command, "FRuntimegroup").Name = GetRuntimegroupName(command);
            return new CommandResult(CommandReturnCodes.Success, true);
        }

        /// <summary>
        /// S7FP.ChangeFobCycletime.
        /// This command changes the cycle time of an existing fob.
        /// </summary>
        /// <param name="command">A command = S7FP.ChangeFobCycletime.</param>
        private CommandResult ChangeFobCycletime(ICommand command)
        {
            ValidateArguments(command, "ArgumentFob", "CycleTime");

            var cycleTime = GetCycleTime(command);
            var fobCyclicInterrupt = GetFCyclicInterruptOrganisationBlock(command);

            fobCyclicInterrupt.CycleTime = cycleTime;

            return new CommandResult(CommandReturnCodes.Success, true);
        }

        /// <summary>
        /// S7FP.ChangeFobCycletimeWithValidation.
        /// This command changes the cycle time of an existing fob after additionally validating the specified cycletime.
        /// </summary>
        /// <param name="command">A command = S7FP.ChangeFobCycletimeWithValidation.</param>
        private CommandResult ChangeFobCycletimeWithValidation(ICommand command)
        {
            ValidateArguments(command, "ArgumentFob", "CycleTime");

            var cycleTime = GetCycleTime(command);
            var fobCyclicInterrupt = GetFCyclicInterruptOrganisationBlock(command);
            // Validation runs against the runtime group that owns the block, not against the block
            // alone.
            var runtimegroup = fobCyclicInterrupt.FRuntimegroup;
            if (!Resolve<IRuntimegroupLogic>().Validator().IsValidFobCycleTime(runtimegroup, cycleTime, out var validatorFeedback))
                return new CommandResult(CommandReturnCodes.InvalidParameterValue) { ReturnValue = validatorFeedback };

            fobCyclicInterrupt.CycleTime = cycleTime;

            return new CommandResult(CommandReturnCodes.Success, true);
        }

        /// <summary>
        /// S7FP.ChangeFobPhaseshift.
        /// This command changes the phaseshift value of the specified fob.
        /// </summary>
        /// <param name="command">A command = S7FP.ChangeFobPhaseshift.</param>
        private CommandResult ChangeFobPhaseshift(ICommand command)
        {
            ValidateArguments(command, "ArgumentFob", "ArgumentFobPhaseshift");

            var phaseshift = GetFobPhaseshift(command);
            var fobCyclicInterrupt = GetFCyclicInterruptOrganisationBlock(command);

            fobCyclicInterrupt.Phaseshift = phaseshift;
     
            return new CommandResult(CommandReturnCodes.Success, true);
        }

        /// <summary>
        /// S7FP.ChangeFobPhaseshiftWithValidation.
        /// This command changes the phaseshift value of the specified fob after additionally validating the newly specified phase shift.
        /// </summary>
        /// <param name="command">A command = S7FP.ChangeFobPhaseshiftWithValidation.</param>
        private CommandResult ChangeFobPhaseshiftWithValidation(ICommand command)
        {
            ValidateArguments(command, "ArgumentFob", "ArgumentFobPhaseshift");

            var phaseshift = GetFobPhaseshift(command);
            var fobCyclicInterrupt = GetFCyclicInterruptOrganisationBlock(command);
            var runtimegroup = fobCyclicInterrupt.FRuntimegroup;
            
            if (!Resolve<IRuntimegroupLogic>().Validator().IsValidFobPhaseShift(runtimegroup, phaseshift, out var validatorFeedback))
                return new CommandResult(CommandReturnCodes.InvalidParameterValue) { ReturnValue = validatorFeedback };

            fobCyclicInterrupt.Phaseshift = phaseshift;
            
            return new CommandResult(CommandReturnCodes.Success, true);
        }

        /// <summary>
        /// S7FP.ChangeFobPriority.
        /// This command changes the priority value of the specified fob.
        /// </summary>
        /// <param name="command">A command = S7FP.ChangeFobPriority.</param>
        private CommandResult ChangeFobPriority(ICommand command)
        {
            ValidateArguments(command, "ArgumentFob", "ArgumentFobPriority");

            var priority = GetFobPriority(command);
            var fob = GetFOrganisationBlock(command);
            
            fob.Priority = priority;
    
            return new CommandResult(CommandReturnCodes.Success, true);
        }

        /// <summary>
        /// S7FP.ChangeFobPriorityWithValidation.
        /// This command changes the priority value of the specified fob after additionally validating the newly specified priority value.
        /// </summary>
        /// <param name="command">A command = S7FP.ChangeFobPriorityWithValidation.</param>
        private CommandResult ChangeFobPriorityWithValidation(ICommand command)
        {
            ValidateArguments(command, "ArgumentFob", "ArgumentFobPriority");

            var priority = GetFobPriority(command);
            var fob = GetFOrganisationBlock(command);
            var runtimegroup = fob.FRuntimegroup;

            if (!Resolve<IRuntimegroupLogic>().Validator().IsValidFobPriority(runtimegroup, priority, out var validatorFeedback))
                return new CommandResult(CommandReturnCodes.InvalidParameterValue) { ReturnValue = validatorFeedback };

            fob.Priority = priority;
          
            return new CommandResult(CommandReturnCodes.Success, true);
        }

        /// <summary>
        /// S7FP.ChangeFobName.
        /// This command changes the name of the specified fob.
        /// </summary>
        /// <param name="command">A command = S7FP.ChangeFobName.</param>
        private CommandResult ChangeFobName(ICommand command)
        {
            ValidateArguments(command, "ArgumentFob", "ArgumentFobName");

            var fobName = GetFobName(command);
            var fob = GetFOrganisationBlock(command);

            fob.SetEntityName(fobName);

            return new CommandResult(CommandReturnCodes.Success, true);
        }

        /// <summary>
        /// S7FP.ChangeFobNumber.
        /// This command changes the number of the specified fob.
        /// </summary>
        /// <param name="command">A command = S7FP.ChangeFobNumber.</param>
        private CommandResult ChangeFobNumber(ICommand command)
        {
            ValidateArguments(command, "ArgumentFob", "ArgumentFobNumber");

            var number = GetFobNumber(command);
            var fob = GetFOrganisationBlock(command);
   
            fob.BlockNumber = number;
     
            return new CommandResult(CommandReturnCodes.Success, true);
        }

        /// <summary>
        /// S7FP.ChangeFobNumberWithValidation.
        /// This command changes the number of the specified fob after additionally validating the newly specified number.
        /// </summary>
        /// <param name="command">A command = S7FP.ChangeFobNumberWithValidation.</param>
        private CommandResult ChangeFobNumberWithValidation(ICommand command)
        {
            ValidateArguments(command, "ArgumentFob", "ArgumentFobNumber");

            var number = GetFobNumber(command);
            var fob = GetFOrganisationBlock(command);
            var runtimegroup = fob.FRuntimegroup;

            if (!Resolve<IRuntimegroupLogic>().Validator().IsValidFobNumber(runtimegroup, number, out var validatorFeedback))
                return new CommandResult(CommandReturnCodes.InvalidParameterValue) { ReturnValue = validatorFeedback };

            fob.BlockNumber = number;
           
            return new CommandResult(CommandReturnCodes.Success, true);
        }

        /// <summary>
        /// S7FP.ChangeRtgSysinfoName:
        /// This command changes the rtgSysinfo block name of an existing runtimegroup.
        /// </summary>
        /// <param name="command">Sets the rtgsysinfo name to the given rtgsysinfo object</param>
        private CommandResult ChangeRtgSysinfoName(ICommand command)
        {
            ValidateArguments(command, "ArgumentRtgSysinfo", "ArgumentRtgSysinfoName");
            var rtgSysInfoName = GetRtgSysInfoName(command);
            var fRtgSysInfo = GetRtgSysInfo(command);

            // The block name and the group's Control1IDBSymbol are set to the same string, so they
            // stay equal.
            fRtgSysInfo.SetEntityName(rtgSysInfoName);

            // The "FRuntimegroup" argument is read here without ValidateArguments covering it.
            var fRuntimegroup = GetFRuntimegroup(command);
            fRuntimegroup.Control1IDBSymbol = rtgSysInfoName;

            return new CommandResult(CommandReturnCodes.Success, true);
        }

        /// <summary>
        /// S7FP.ChangeRtgSysinfoNameWithValidation:
        /// This command changes the rtgSysinfo block name of an existing runtimegroup
        /// after additionally validating the specified block name.
        /// </summary>
        /// <param name="command">A command = S7FP.ChangeRtgSysinfoNameWithValidation.</param>
        private CommandResult ChangeRtgSysinfoNameWithValidation(ICommand command)
        {
            ValidateArguments(command, "FRuntimegroup", "ArgumentRtgSysinfo", "ArgumentRtgSysinfoName");
            var fRuntimegroup = GetFRuntimegroup(command);
            var rtgSysInfoName = GetRtgSysInfoName(command);

            // Unlike the other validating handlers, this failure result is built with a true value
            // before ReturnValue is replaced by the feedback.
            if (!Resolve<IRuntimegroupLogic>().Validator().IsValidRtgSysInfoName(fRuntimegroup, rtgSysInfoName, out var validatorFeedback))
                return new CommandResult(CommandReturnCodes.InvalidParameterValue, true) { ReturnValue = validatorFeedback };

            // Both names are written only after validation passes.
            var fRtgSysInfo = GetRtgSysInfo(command);
            fRtgSysInfo.SetEntityName(rtgSysInfoName);

            fRuntimegroup.Control1IDBSymbol = rtgSysInfoName;

            return new CommandResult(CommandReturnCodes.Success, true);

        }

        /// <summary>
        /// S7FP.ChangeRuntimegroupWarnCycletime.
        /// This command changes the warn cycletime of an existing runtimegroup.
        /// </summary>
        /// <param name="command">A command = S7FP.ChangeRuntimegroupWarnCycletime.</param>
        private CommandResult ChangeRuntimegroupWarnCycleTime(ICommand command)
        {
            ValidateArguments(command, "FRuntimegroup", "WarnCycleTime");

            var fRuntimegroup = GetFRuntimegroup(command);
            fRuntimegroup.WarningCycletime = GetArgument<int>(command, "WarnCycleTime");

            return new CommandResult(CommandReturnCodes.Success, true);

        }

        /// <summary>
        /// S7FP.ChangeRuntimegroupWarnCycletimeWithValidation.
        /// This command changes the warn cycle time of an existing runtimegroup after additionally validating the input.
        /// </summary>
        /// <param name="command">A command = S7FP.ChangeRuntimegroupWarnCycletimeWithValidation.</param>
        private CommandResult ChangeRuntimegroupWarnCycleTimeWithValidation(ICommand command)
        {
            ValidateArguments(command, "FRuntimegroup", "WarnCycleTime");

            var fRuntimegroup = GetFRuntimegroup(command);
            var warnCycleTime = GetWarnCycleTime(command);

            if (!Resolve<IRuntimegroupLogic>().Validator().IsValidWarnCycleTime(fRuntimegroup, warnCycleTime, out var validatorFeedback))
                return new CommandResult(CommandReturnCodes.InvalidParameterValue, true) { ReturnValue = validatorFeedback };

            fRuntimegroup.WarningCycletime = warnCycleTime;

            return new CommandResult(CommandReturnCodes.Success, true);

        }

        /// <summary>
        /// S7FP.GenerateGlobalFIOStatusBlock.
        /// This command generate new GlobalFIO status block (called from Fob)
        /// </summary>
        /// <param name="command"></param>
        /// <returns></returns>
        private CommandResult GenerateGlobalFIOStatusBlock(ICommand command)
        {
            ValidateArguments(command, "FRuntimegroup", "OverwriteBlock");

            var fRuntimegroup = GetFRuntimegroup(command);
            var doOverwrite = GetArgument<bool>(command, "OverwriteBlock");

            // Only CPUs whose type information reports IsPlus are allowed; other CPUs throw
            // instead of returning an error code.
            if (fRuntimegroup.FCpu.TypeInformation.IsPlus == false)
                throw new InvalidOperationException("GenerateGlobalFIOStatusBlock is only allowed for plus plcs.");

            // doOverwrite is handed straight to the generator, which returns the block that ends
            // up as the result value.
            var globalFioStatusBlock = Resolve<ICodeBlockTemplateGenerator>().GenerateGlobalFIOStatusBlock(fRuntimegroup, doOverwrite);

            return new CommandResult(CommandReturnCodes.Success, globalFioStatusBlock);
        }

        #endregion
    }
}
