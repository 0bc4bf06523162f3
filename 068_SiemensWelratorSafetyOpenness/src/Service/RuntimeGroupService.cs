/*
 * Handles Openness commands for fail-safe runtime groups: setting one or several properties,
 * creating and deleting a group, and generating the global F-I/O status block. OnExecute picks the
 * handler by command id. Creation reads the caller's "Initializer" dictionary and checks the name
 * against the F-CPU's limits. It then fills an "S7FP.CreateRuntimegroup" command with the
 * controller, the name, the default OB, FB and instance DB attributes and, when supplied, a main
 * safety FC or an FB with its instance DB. The service fields are only set in OnPostAttach, so
 * that must run before any command that uses them.
 */
namespace Siemens.Welrator.Safety.Openness.Service
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Siemens.Automation.Basics;
    using Siemens.Automation.CommonServices;
    using Siemens.Automation.ObjectFrame.Extensions;
    using Siemens.Welrator.Lang.Blocks.DOLExternal;
    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
    using Siemens.Welrator.PlcLanguages.BlockLogic;
    using Siemens.Welrator.Safety.Interface;
    using Siemens.Welrator.Safety.Interface.FOM;
    using Siemens.Welrator.Safety.Model;
    using Siemens.Welrator.Safety.Openness.Browsable;
    using Siemens.Welrator.Safety.Openness.Exceptions;

    internal partial class RuntimeGroupService : BaseOpennessCommandTarget
    {
        /// <summary>
        /// Key under which the runtime group name is looked up in the Initializer dictionary.
        /// </summary>
        private const string RtgNameArgument = "Siemens.Automation.ObjectFrame.ICoreAttributes.Name";
        private const string MainSafetyFbArgument = "FB";
        private const string MainSafetyFcArgument = "FC";
        private const string MainSafetyIdbArgument = "InstanceDB";
        /// <summary>
        /// These counts are compared with the number of Initializer entries, the name included: 1
        /// means name only, 2 means name plus FC, 3 means name plus FB and instance DB.
        /// </summary>
        private const int CreateActionWithThreeParameters = 3;
        private const int CreateActionWithTwoParameters = 2;
        private const int CreateActionWithOneParameter = 1;

        /// <summary>
        /// These three fields stay null until OnPostAttach has run.
        /// </summary>
        private IDefaultBlocknameService m_DefaultBlocknameService;
        private IBlockService m_BlockService;
        private IRuntimegroupLogic m_RuntimegroupLogic;

        private RuntimeGroupService()
        {
        }

        /// <summary>
        /// The three fields are resolved from the registrations made just above.
        /// </summary>
        protected override void OnPostAttach()
        {
            base.OnPostAttach();
            // The factory is registered but not cached; TryAddRtgNameToCommand resolves it on each
            // create.
            base.Register<IRuntimegroupBlFactory, Safety.Core.RuntimegroupBlFactory>();
            base.Register<IDefaultBlocknameService>(Dlcs.DefaultBlocknameService);
            base.Register<IBlockService>(Dlcs.BlockService);
            base.Register<IRuntimegroupLogic>(Dlcs.RuntimegroupLogic);

            m_DefaultBlocknameService = base.Resolve<IDefaultBlocknameService>();
            m_BlockService = base.Resolve<IBlockService>();
            m_RuntimegroupLogic = base.Resolve<IRuntimegroupLogic>();
        }

        /// <summary>
        /// Each id listed here has a matching case in OnExecute.
        /// </summary>
        protected override IEnumerable<string> Commands
        {
            get
            {
                yield return SetProperty_CommandId;
                yield return SetProperties_CommandId;
                yield return Create_CommandId;
                yield return Delete_CommandId;
                yield return GenerateGlobalFIOStatusBlock_CommandId;
            }
        }

        /// <summary>
        /// An id without a case keeps the initial Unknown result. Delete and generate cast with
        /// "as", so a command object of any other type arrives as null and yields Failure.
        /// </summary>
        protected override CommandResult OnExecute(ICommand command, object commandObject)
        {
            CommandResult result = new CommandResult(CommandReturnCodes.Unknown);
            switch (command.CommandID)
            {
                case SetProperty_CommandId:
                    result = this.PerformSetCommand(command, commandObject);
                    break;
                case SetProperties_CommandId:
                    result = this.PerformMultiSetCommand(command, commandObject);
                    break;
                case Create_CommandId:
                    result = this.CreateNewRuntimeGroup(command, commandObject);
                    break;
                case Delete_CommandId:
                    result = this.DeleteRuntimeGroup(commandObject as RuntimeGroup);
                    break;
                case GenerateGlobalFIOStatusBlock_CommandId:
                    result = this.GenerateGlobalFIOStatusBlock(commandObject as RuntimeGroup);
                    break;
                default:
                    break;
            }

            return result;
        }

        /// <summary>
        /// Only a RuntimeGroup or a SafetyAdministration is accepted; any other object, or an F-CPU
        /// that fails validation, ends in an exception rather than a failed result.
        /// </summary>
        protected override IFCpu GetFCpu(object commandObject)
        {
            IFCpu fCpu = commandObject switch
                         {
                             RuntimeGroup runtimeGroup         => runtimeGroup.GetFCpu(),
                             SafetyAdministration safetyAdmin  => safetyAdmin.GetFCpu(),
                             _                                 => throw this.CreateInvalidCommandObjectTypeException("commandObject"),
                         };

            if (!OpennessFCpuValidator.IsFCpuValid(fCpu))
            {
                throw new InvalidFCpuException();
            }

            return fCpu;
        }

        /// <summary>
        /// The create command is executed only after every argument has been added and checked. The
        /// returned RuntimeGroup is built only when the command object is a SafetyAdministration,
        /// which becomes its parent.
        /// </summary>
        private CommandResult CreateNewRuntimeGroup(ICommand command, object commandObject)
        {
            ICommandProcessor commandProcessor = this.WorkingContext.DlcResolver.Get<ICommandProcessor>();
            ICommand createCommand = commandProcessor.CreateCommand("S7FP.CreateRuntimegroup");

            if (!TryCreateRuntimeGroupCommand(command, commandObject, createCommand, out var failedCommandResult))
            {
                return failedCommandResult;
            }

            commandProcessor.Execute(createCommand);

            return GetCommandResult(commandObject as SafetyAdministration, createCommand);
        }

        /// <summary>
        /// The name is validated and added first; the Initializer entry count then chooses which
        /// main safety blocks are required. Example: {name, FC} gives 2 and goes to
        /// TryAddFcToCommand, while 0 or 4 entries fail without feedback. Any key counts, so a name
        /// plus an unrelated key also gives 2 and then fails, because the FC lookup returns null.
        /// </summary>
        private bool TryCreateRuntimeGroupCommand(ICommand command, object runtimeGroup, ICommand createCommand,
                                                  out CommandResult failedCommandResult)
        {
            if (!TryAddRtgNameToCommand(command, createCommand, runtimeGroup, out failedCommandResult))
            {
                return false;
            }

            int parameterCount = GetParameterCount(command);

            bool success = false;
            switch (parameterCount)
            {
                // The one-parameter case keeps the Success result already set by
                // TryAddRtgNameToCommand.
                case CreateActionWithOneParameter:
                    success = true;
                    break;
                case CreateActionWithTwoParameters:
                    success = this.TryAddFcToCommand(command, createCommand, out failedCommandResult);
                    break;
                case CreateActionWithThreeParameters:
                    success = this.TryAddFbAndIdbToCommand(command, createCommand, out failedCommandResult);
                    break;
                default:
                    failedCommandResult = new CommandResult(CommandReturnCodes.Failure);
                    break;
            }

            return success;
        }

        private CommandResult GetCommandResult(SafetyAdministration parent, ICommand createCommand)
        {
            // Failure also results when the executed command's return value is not an
            // IFRuntimegroup, for example when creation did not succeed.
            if (parent == null || createCommand.CommandResult.ReturnValue is not IFRuntimegroup fRuntimeGroup)
            {
                return new CommandResult(CommandReturnCodes.Failure);
            }

            RuntimeGroup forwardObject = new RuntimeGroup(parent, WorkingContext, fRuntimeGroup);
            return new CommandResult(CommandReturnCodes.Success, forwardObject);
        }

        /// <summary>
        /// On success the out result carries Success, which the one-parameter case passes on
        /// unchanged. ControllerTarget receives the core object unwrapped from the F-CPU wrapper,
        /// not the wrapper itself.
        /// </summary>
        private bool TryAddRtgNameToCommand(ICommand command, ICommand createCommand, object runtimeGroup,
                                            out CommandResult failedCommandResult)
        {
            IFCpu fCpu = this.GetFCpu(runtimeGroup);
            if (!OpennessFCpuValidator.IsFCpuValid(fCpu))
            {
                failedCommandResult = new CommandResult(CommandReturnCodes.Failure);
                return false;
            }

            // These values supply the name length limit, the runtime group limit and the defaults
            // of the fail-safe cyclic interrupt OB.
            IRuntimegroupValues defaultRtgValues = this.Resolve<IRuntimegroupBlFactory>().CreateRuntimegroupValues(fCpu);
            string runtimeGroupName = this.GetCommandArgument<string>(command, RtgNameArgument);

            if (TryGetErrorFeedbackMessageForCommand(runtimeGroupName, fCpu, defaultRtgValues,
                                                     out FeedbackMessage? feedbackMessage))
            {
                // Value is present here, because the check returns true only when a message was
                // set.
                failedCommandResult = CreateFailedCommandResult(feedbackMessage.Value);
                return false;
            }

            createCommand.Arguments.Add("ControllerTarget", ((IFObject)fCpu).ExtractEncapsulatedCoreObject());
            createCommand.Arguments.Add("RuntimegroupName", runtimeGroupName);

            AddDefaultRtgAttributes(createCommand.Arguments, fCpu, defaultRtgValues);

            failedCommandResult = new CommandResult(CommandReturnCodes.Success);
            return true;
        }

        /// <summary>
        /// The checks run in order and the first one that fails decides the message. A name exactly
        /// as long as RtgNameMaximumLength passes the length check. With a maximum of 2 groups and
        /// 2 already present, RtgLimitHasBeenReached is reported.
        /// </summary>
        private bool TryGetErrorFeedbackMessageForCommand(string runtimegroupName, IFCpu fCpu,
                                                          IRuntimegroupValues defaultRtgValues,
                                                          out FeedbackMessage? feedbackMessage)
        {
            feedbackMessage = null;

            if (string.IsNullOrEmpty(runtimegroupName))
            {
                feedbackMessage = FeedbackMessage.RtgNameMustNotBeEmpty;
            }
            else if (runtimegroupName.Length > defaultRtgValues.RtgNameMaximumLength)
            {
                feedbackMessage = FeedbackMessage.RtgNameExceedsMaximumLength;
            }
            else if (!m_RuntimegroupLogic.IsRuntimegroupNameUnique(fCpu, runtimegroupName))
            {
                feedbackMessage = FeedbackMessage.RtgNameIsNotUnique;
            }
            else if (fCpu.FailsafeProgram.Runtimegroups.Count() >= defaultRtgValues.MaximumNumberOfRuntimeGroups)
            {
                feedbackMessage = FeedbackMessage.RtgLimitHasBeenReached;
            }

            return feedbackMessage.HasValue;
        }

        private bool TryAddFcToCommand(ICommand command, ICommand createCommand, out CommandResult commandResult)
        {
            // A missing FC entry, or a value that is not an IPlusCodeBlock, arrives here as null.
            IPlusCodeBlock mainSafety = this.GetCommandArgument<IPlusCodeBlock>(command, MainSafetyFcArgument);
            return IsMainBlockSafetyFc(createCommand, mainSafety, out commandResult);
        }

        private bool IsMainBlockSafetyFc(ICommand createCommand, IPlusCodeBlock mainSafety, out CommandResult commandResult)
        {
            // The result starts as a failure and becomes Success only when the block is a
            // fail-safe FC. A null block fails the type check and gets the same empty-block
            // message.
            commandResult = CreateFailedCommandResult(FeedbackMessage.MainSafetyBlockMustNotBeEmpty);

            if (IsSafetyBlockOfGivenType(mainSafety, BlockClass.FC))
            {
                createCommand.Arguments["IBlockMainSafety"] = mainSafety;
                commandResult = new CommandResult(CommandReturnCodes.Success);
            }

            return (commandResult.ReturnCode == CommandReturnCodes.Success);
        }

        /// <summary>
        /// Both the FB and its instance DB must be present; either one missing gives the
        /// empty-block message before any type check.
        /// </summary>
        private bool TryAddFbAndIdbToCommand(ICommand command, ICommand createCommand, out CommandResult commandResult)
        {
            IPlusCodeBlock mainSafety = this.GetCommandArgument<IPlusCodeBlock>(command, MainSafetyFbArgument);
            IPlusDataBlock mainSafetyIdb = this.GetCommandArgument<IPlusDataBlock>(command, MainSafetyIdbArgument);

            if (mainSafety == null || mainSafetyIdb == null)
            {
                commandResult = CreateFailedCommandResult(FeedbackMessage.MainSafetyBlockMustNotBeEmpty);
                return false;
            }

            this.AddFbAndIdbToCommand(createCommand, mainSafety, mainSafetyIdb, out commandResult);
            return (commandResult.ReturnCode == CommandReturnCodes.Success);
        }

        private void AddFbAndIdbToCommand(ICommand createCommand, IPlusCodeBlock mainSafety, IPlusDataBlock mainSafetyIdb,
                                          out CommandResult commandResult)
        {
            // Failure is preset, so an FB that is not fail-safe, or an instance DB that does not
            // belong to it, reports the same empty-block message.
            commandResult = CreateFailedCommandResult(FeedbackMessage.MainSafetyBlockMustNotBeEmpty);

            if (IsSafetyBlockOfGivenType(mainSafety, BlockClass.FB) && BlockContainsIdb(mainSafety, mainSafetyIdb))
            {
                createCommand.Arguments["IBlockMainSafety"] = mainSafety;
                createCommand.Arguments["IBlockIDB"] = mainSafetyIdb;
                commandResult = new CommandResult(CommandReturnCodes.Success);
            }
        }

        private bool IsSafetyBlockOfGivenType(IPlusCodeBlock block, BlockClass blockType)
        {
            // The property pattern also rejects a null block and requires both fail-safe code and
            // the given block type.
            return block is {Kind: BlockKind.FailSafeCode, Blocktype: var type} && (type == blockType);
        }

        private bool BlockContainsIdb(IPlusCodeBlock block, IPlusDataBlock idb)
        {
            return block.InstanceDBs.Contains(idb);
        }

        /// <summary>
        /// The delete command receives the IRuntimegroupInfo attribute set of the wrapped core
        /// object, and its own CommandResult is returned unchanged.
        /// </summary>
        private CommandResult DeleteRuntimeGroup(RuntimeGroup runtimeGroup)
        {
            if (runtimeGroup?.FRuntimeGroup is not IFRuntimegroup fRuntimeGroup)
            {
                return new CommandResult(CommandReturnCodes.Failure);
            }

            ICommandProcessor commandProcessor = this.WorkingContext.DlcResolver.Get<ICommandProcessor>();
            ICommand deleteCommand = commandProcessor.CreateCommand("S7FP.DeleteRuntimegroup");

            deleteCommand.Arguments.Add("RuntimegroupInfo",
                                        fRuntimeGroup.ExtractEncapsulatedCoreObject().GetAttributeSet<IRuntimegroupInfo>());
            commandProcessor.Execute(deleteCommand);

            return deleteCommand.CommandResult;
        }

        private CommandResult GenerateGlobalFIOStatusBlock(RuntimeGroup runtimeGroup)
        {
            // Fails without throwing when the object is not a runtime group or wraps no F-runtime
            // group, as DeleteRuntimeGroup does.
            if (runtimeGroup?.FRuntimeGroup is not IFRuntimegroup fRuntimeGroup)
            {
                return new CommandResult(CommandReturnCodes.Failure);
            }

            ICommandProcessor commandProcessor = this.WorkingContext.DlcResolver.Get<ICommandProcessor>();
            // The block is generated anew: an existing one is overwritten.
            ICommand generateCommand = Safety.Utilities.Commands.RuntimegroupCommandExecution.ExecuteCreateDiagnosticBlock(commandProcessor, fRuntimeGroup, true);

            // The result of the executed generation command is passed through as is.
            return generateCommand.CommandResult;
        }

        /// <summary>
        /// The message is wrapped in a FailsafeUserException in the "FeedbackSafetyTia" context,
        /// and the optional args are passed to it.
        /// </summary>
        private CommandResult CreateFailedCommandResult(FeedbackMessage feedbackMessage, 
                                                        params MultilingualText[] args)
        {
            return new CommandResult(CommandReturnCodes.Failure, 
                                         false,
                                         new FailsafeUserException("FeedbackSafetyTia", feedbackMessage, args));                                         
        }

        /// <summary>
        /// Each block number is searched for as a free number: the OB from FobNumberStartValue
        /// within the cyclic interrupt range, the FB from the lower bound of the first user FB
        /// range, and the DB from the CPU's data block lower bound. ElementAt(0) throws when
        /// UserFunctionBlocks is empty.
        /// </summary>
        private void AddDefaultRtgAttributes(NameObjectCollection args, IFCpu fCpu, IRuntimegroupValues defaultRtgValues)
        {
            IFProgramBlockRanges blockRanges = fCpu.FProgramSettings.BlockRanges;
            IBlockNumbersFinder blockNumbersFinder = fCpu.FailsafeProgram.GetBlockNumbersFinder(m_BlockService);

            // Fail-safe cyclic interrupt OB
            args.Add("NameInterrupt",    m_DefaultBlocknameService.GetDefaultFOBName(fCpu.ExtractEncapsulatedCoreObject()).ToString());
            args.Add("NumberInterrupt",  blockNumbersFinder.FindFree(BlockClass.OB, blockRanges.FobNumberStartValue, blockRanges.FobCyclicInterrupt));
            args.Add("OBSubType",        defaultRtgValues.FobSubtypeDefault);                        
            args.Add("CycleTime",        defaultRtgValues.FobCycleTimeDefault);
            args.Add("PhaseShift",       defaultRtgValues.FobPhaseShiftDefault);
            args.Add("Priority",         defaultRtgValues.FobPriorityDefault);

            // Main safety block (FB)
            args.Add("BlockTypeMainSafety", BlockClass.FB);
            args.Add("NameMainSafety",      m_DefaultBlocknameService.GetDefaultMainSafetyName(fCpu, BlockClass.FB).ToString());
            args.Add("NumberMainSafety",    blockNumbersFinder.FindFree(BlockClass.FB, blockRanges.UserFunctionBlocks.ElementAt(0).LowerBound,
                                              blockRanges.UserFunctionBlocks));
            // Instance DB of the main safety block
            args.Add("NameIDB",   m_DefaultBlocknameService.GetDefaultMainSafetyIdbName(fCpu).ToString());
            args.Add("NumberIDB", m_RuntimegroupLogic.GetNextFreeBlockNumber(fCpu.ExtractEncapsulatedCoreObject(), BlockClass.DB,
                                                       fCpu.CpuInformation.DataBlockRange.LowerBound));
        }

        /// <summary>
        /// A missing key or a value of another type yields null, and callers treat null as a
        /// missing block. If Initializer is absent or is not a string-keyed dictionary, the cast
        /// gives null and TryGetValue throws.
        /// </summary>
        private T GetCommandArgument<T>(ICommand command, string argumentName) where T : class
        {
            if ((command.Arguments["Initializer"] as IDictionary<string, object>).TryGetValue(argumentName, out object argument))
            {
                return argument as T;
            }
            return null;
        }

        private int GetParameterCount(ICommand command)
        {
            // Counts every Initializer entry, including keys that this service never reads.
            return (command.Arguments["Initializer"] as IDictionary<string, object>).Count;
        }
    }
}
