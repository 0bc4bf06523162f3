using System;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Model;

namespace Siemens.Welrator.Safety.Utilities.Commands
{
    /// <summary>
    /// wrapper for executing commands given as parameters, encapsulates parsing of command arguments from fom interface to simatic types
    /// </summary>
    public static class RuntimegroupCommandExecution
    {
        /// <summary> 
        /// Creates a classic runtimegroup d executes the S7FP.CreateRuntimegroup Command.
        /// </summary>
        /// <param name="commandProcessor">The command processor.</param>
        /// <param name="controllerTarget">The controller target.</param>
        /// <param name="runtimegroupName">Name of the runtimegroup.</param>
        /// <param name="cycleTime">The watchdog time.</param>
        /// <param name="nameInterrupt">The name interrupt.</param>
        /// <param name="numberInterrupt">The number interrupt.</param>
        /// <param name="interruptBlockType">Type of the interrupt block.</param>
        /// <param name="interruptBlock">The interrupt block.</param>
        /// <param name="nameMainSafety">The name main safety.</param>
        /// <param name="numberMainSafety">The number main safety.</param>
        /// <param name="mainSafetyBlockType">Type of the main safety block.</param>
        /// <param name="mainSafetyBlock">The main safety block.</param>
        /// <returns></returns>
        public static ICommand ExecuteCreateClassicRuntimegroup(
            ICommandProcessor commandProcessor,
            ICoreObject controllerTarget,
            string runtimegroupName,
            int cycleTime,
            string nameInterrupt,
            int numberInterrupt,
            BlockClass interruptBlockType,
            IOfflineBlockBase interruptBlock,
            string nameMainSafety,
            int numberMainSafety,
            BlockClass mainSafetyBlockType,
            IOfflineBlockBase mainSafetyBlock)
        {
            // Every public entry point rejects a null processor up front, because the processor is
            // used at once to create and run the command.
            if (commandProcessor == null)
            {
                throw new ArgumentNullException("commandProcessor");
            }

            // Classic variant: the empty pre- and post-processor names make the shared builder
            // leave those arguments out, so the -1 numbers are never sent. The null IDB, null IDB
            // name and IDB number 0 are sent only if mainSafetyBlockType is DB.
            return commandProcessor.Execute(
                CreateRumtimegroupCreateCommand(
                    commandProcessor: commandProcessor,
                    controllerTarget: controllerTarget,
                    runtimegroupName: runtimegroupName,
                    cycleTime: cycleTime,
                    nameInterrupt: nameInterrupt,
                    nameMainSafety: nameMainSafety,
                    namePreProcessor: string.Empty,
                    namePostProcessor: string.Empty,
                    numberInterrupt: numberInterrupt,
                    numberMainSafety: numberMainSafety,
                    numberPreProcessor: -1,
                    numberPostProcessor: -1,
                    mainSafetyBlockType: mainSafetyBlockType,
                    mainSafetyBlock: mainSafetyBlock,
                    mainSafetyIdb: null,
                    nameIdb: null,
                    numberIdb: 0,
                    interruptBlock: interruptBlock,
                    interruptBlockType: interruptBlockType));
        }

        /// <summary> 
        /// Creates a classic runtimegroup (DB case) d executes the S7FP.CreateRuntimegroup Command.
        /// </summary>
        /// <param name="commandProcessor">The command processor.</param>
        /// <param name="controllerTarget">The controller target.</param>
        /// <param name="runtimegroupName">Name of the runtimegroup.</param>
        /// <param name="nameInterrupt">The name interrupt.</param>
        /// <param name="numberInterrupt">The number interrupt.</param>
        /// <param name="interruptBlockType">Type of the interrupt block.</param>
        /// <param name="interruptBlock">The interrupt block.</param>
        /// <param name="nameMainSafety">The name main safety.</param>
        /// <param name="numberMainSafety">The number main safety.</param>
        /// <param name="mainSafetyBlockType">Type of the main safety block.</param>
        /// <param name="mainSafetyBlock">The main safety program(FB) block.</param>
        /// <param name="nameIdb">The name IDB which goes to the control structure.</param>
        /// <param name="numberIdb">The number of the IDB which goes to the control structure.</param>
        /// <param name="mainSafetyIdb">The IDB which is created for the main safety.</param>
        /// <returns></returns>
        public static ICommand ExecuteCreateClassicRuntimegroup(
              ICommandProcessor commandProcessor,
              ICoreObject controllerTarget,
              string runtimegroupName,
              string nameInterrupt,
              int numberInterrupt,
              BlockClass interruptBlockType,
              IOfflineBlockBase interruptBlock,
              string nameMainSafety,
              int numberMainSafety,
              BlockClass mainSafetyBlockType,
              IOfflineBlockBase mainSafetyBlock,
              string nameIdb,
              int numberIdb,
              IOfflineBlockBase mainSafetyIdb)
        {
            if (commandProcessor == null)
            {
                throw new ArgumentNullException("commandProcessor");
            }

            // DB variant: cycleTime is fixed at 0 here, and the IDB block, name and number go
            // through because the builder adds them whenever the main safety block type is DB.
            return commandProcessor.Execute(
                CreateRumtimegroupCreateCommand(
                    commandProcessor: commandProcessor,
                    controllerTarget: controllerTarget,
                    runtimegroupName: runtimegroupName,
                    cycleTime: 0,
                    nameInterrupt: nameInterrupt,
                    nameMainSafety: nameMainSafety,
                    namePreProcessor: string.Empty,
                    namePostProcessor: string.Empty,
                    numberInterrupt: numberInterrupt,
                    numberMainSafety: numberMainSafety,
                    numberPreProcessor: -1,
                    numberPostProcessor: -1,
                    mainSafetyBlockType: mainSafetyBlockType,
                    mainSafetyBlock: mainSafetyBlock,
                    mainSafetyIdb: mainSafetyIdb,
                    nameIdb: nameIdb,
                    numberIdb: numberIdb,
                    interruptBlock: interruptBlock,
                    interruptBlockType: interruptBlockType));
        }

        /// <summary> 
        /// Generic method for calling runtimegroup command from command store with arguments.
        /// </summary>
        /// <param name="commandProcessor">The command processor.</param>
        /// <param name="controllerTarget">The controller target.</param>
        /// <param name="arguments">The command arguments.</param>
        /// <param name="runtimegroupName">Name of the created runtimegroup.</param>
        /// <returns>The command with executetype to issue</returns>
        public static ICommand ExecuteCreateRuntimegroup(
            ICommandProcessor commandProcessor,
            ICoreObject controllerTarget,
            NameObjectCollection arguments,
            string runtimegroupName)
        {
            if (commandProcessor == null)
            {
                throw new ArgumentNullException("commandProcessor");
            }

            // This overload only builds the command and returns it without running it. The caller
            // must pass it to the processor's Execute.
            ICommand command = commandProcessor.CreateCommand("S7FP.CreateRuntimegroup");
            // The caller's collection is used as is rather than copied, so the two entries added
            // below also end up in the caller's arguments object.
            command.Arguments = arguments;
            command.Arguments.Add("ControllerTarget", controllerTarget);
            command.Arguments.Add("RuntimegroupName", runtimegroupName);

            return command;
        }

        /// <summary> 
        /// Creates the plus runtimegroup executes the S7FP.CreateRuntimegroupS7FP.CreateRuntimegroup Command.
        /// </summary>
        /// <param name="commandProcessor">The command processor.</param>
        /// <param name="controllerTarget">The controller target.</param>
        /// <param name="runtimegroupName">Name of the runtimegroup.</param>
        /// <param name="cycleTime">The watchdog time.</param>
        /// <param name="nameInterrupt">The name interrupt.</param>
        /// <param name="nameMainSafety">The name main safety.</param>
        /// <param name="namePreProcessor">The PRE processor name.</param>
        /// <param name="namePostProcessor">The POST processor name.</param>
        /// <param name="numberInterrupt">The number interrupt block.</param>
        /// <param name="numberMainSafety">The MainSafety block number.</param>
        /// <param name="numberPreProcessor">The MainSafety Pre Processor block number.</param>
        /// <param name="numberPostProcessor">The MainSafety Post Processor Block number..</param>
        /// <param name="mainSafetyBlockType">Type of the main safety block.</param>
        /// <param name="mainSafetyBlock">The main safety block.</param>
        /// <param name="mainSafetyIdb">The main safety IDB if type of main safety is DB.</param>
        /// <param name="nameIdb">Name of the Idb.</param>
        /// <param name="numberIdb">The number of the idb if type of main safety is DB.</param>
        /// <param name="interruptBlock">The interrupt block.</param>
        /// <param name="interruptBlockType">Type of the interrupt block.</param>
        /// <param name="obSubType">Type of the ob sub.</param>
        /// <param name="phaseShift">The phase shift.</param>
        /// <param name="priority">The priority.</param>
        /// <returns></returns>
        public static ICommand ExecuteCreatePlusRuntimegroup(
           ICommandProcessor commandProcessor,
           ICoreObject controllerTarget,
           string runtimegroupName,
           int cycleTime,
           string nameInterrupt,
           string nameMainSafety,
           string namePreProcessor,
           string namePostProcessor,
           int numberInterrupt,
           int numberMainSafety,
           int numberPreProcessor,
           int numberPostProcessor,
           BlockClass mainSafetyBlockType,
           IOfflineBlockBase mainSafetyBlock,
           IOfflineBlockBase mainSafetyIdb,
           string nameIdb,
           int numberIdb,
           IOfflineBlockBase interruptBlock,
           BlockClass interruptBlockType,
           string obSubType,
           int phaseShift,
           int priority)
        {
            if (commandProcessor == null)
            {
                throw new ArgumentNullException("commandProcessor");
            }

            // The command is built without running it, so the three arguments below can be added
            // before it is executed.
            ICommand command = CreateRumtimegroupCreateCommand(
                commandProcessor: commandProcessor,
                controllerTarget: controllerTarget,
                runtimegroupName: runtimegroupName,
                cycleTime: cycleTime,
                nameInterrupt: nameInterrupt,
                nameMainSafety: nameMainSafety,
                namePreProcessor: namePreProcessor,
                namePostProcessor: namePostProcessor,
                numberInterrupt: numberInterrupt,
                numberMainSafety: numberMainSafety,
                numberPreProcessor: numberPreProcessor,
                numberPostProcessor: numberPostProcessor,
                mainSafetyBlockType: mainSafetyBlockType,
                mainSafetyBlock: mainSafetyBlock,
                mainSafetyIdb: mainSafetyIdb,
                nameIdb: nameIdb,
                numberIdb: numberIdb,
                interruptBlock: interruptBlock,
                interruptBlockType: interruptBlockType);

            // OBSubType, PhaseShift and Priority are passed to the command only by this variant.
            // The classic overloads never add them.
            command.Arguments.Add("OBSubType", obSubType);
            command.Arguments.Add("PhaseShift", phaseShift);
            command.Arguments.Add("Priority", priority);
            return commandProcessor.Execute(command);
        }

        /// <summary> 
        /// Creates the plus diagnostic block instance d executes the S7FP.GenerateGlobalFIOStatusBlock Command.
        /// </summary>
        /// <param name="commandProcessor">The command processor.</param>
        /// <param name="runtimegroup">The runtimegroup.</param>
        /// <param name="overwriteExisting">If set to true the block will be overritten, if it exists.</param>
        /// <returns></returns>
        public static ICommand ExecuteCreateDiagnosticBlock(
         ICommandProcessor commandProcessor,
         IFRuntimegroup runtimegroup,
         bool overwriteExisting)
        {
            if (commandProcessor == null)
            {
                throw new ArgumentNullException("commandProcessor");
            }

            if (runtimegroup == null)
            {
                throw new ArgumentNullException("runtimegroup");
            }

            // Unlike the other builders, this keeps the Arguments collection that CreateCommand
            // supplies and adds to it instead of replacing it.
            ICommand command = commandProcessor.CreateCommand("S7FP.GenerateGlobalFIOStatusBlock");

            command.Arguments.Add("FRuntimegroup", runtimegroup);
            command.Arguments.Add("OverwriteBlock", overwriteExisting);

            return commandProcessor.Execute(command);
        }

        /// <summary> 
        /// Deletes the S7FP.DeleteRuntimegroup Command.
        /// </summary>
        /// <param name="commandProcessor">The command processor.</param>
        /// <param name="fRuntimegroup"> The runtimegroupFOM.</param>
        /// <returns></returns>
        public static ICommand ExecuteDeleteRuntimegroup(
            ICommandProcessor commandProcessor,
            IFRuntimegroup fRuntimegroup)
        {
            if (commandProcessor == null)
            {
                throw new ArgumentNullException("commandProcessor");
            }

            // Only the runtimegroup and the runtimegroup info taken from it are passed. No block
            // argument is added.
            return commandProcessor.Execute(CreateRuntimegroupCommand(commandProcessor, "S7FP.DeleteRuntimegroup", fRuntimegroup));
        }

        /// <summary>
        /// S7FPs the .change communication block DA calling block DA execute type executes the S7FP.ChangeCallingBlock  Command.
        /// </summary>
        /// <param name="commandProcessor">The command processor.</param>
        /// <param name="fRuntimegroup">The runtimegroupFOM.</param>
        /// <param name="callingBlock">The calling block.</param>
        /// <returns></returns>
        public static ICommand ExecuteChangeCallingBlock(
            ICommandProcessor commandProcessor,
            IFRuntimegroup fRuntimegroup,
            IOfflineBlockBase callingBlock)
        {
            if (commandProcessor == null)
            {
                throw new ArgumentNullException("commandProcessor");
            }

            // The calling block is unwrapped as a general IBlock under the "CallingBlock" key.
            return commandProcessor.Execute(
                CreateRuntimegroupCommand<IBlock>(
                    commandProcessor: commandProcessor,
                    commandId: "S7FP.ChangeCallingBlock",
                    fRuntimegroup: fRuntimegroup,
                    blockArgument: "CallingBlock",
                    block: callingBlock));
        }

        /// <summary>
        /// S7FPs the .change fob sub type da fob sub type execute type executes the S7FP.ChangeFobSubType.
        /// </summary>
        /// <param name="commandProcessor">The command processor.</param>
        /// <param name="fRuntimegroup"> The runtimegroupFOM.</param>
        /// <param name="fobSubType">The OB sub types.</param>
        /// <returns></returns>
        public static ICommand ExecuteChangeFobSubType(
            ICommandProcessor commandProcessor,
            IFRuntimegroup fRuntimegroup,
            string fobSubType)
        {
            if (commandProcessor == null)
            {
                throw new ArgumentNullException("commandProcessor");
            }

            // Built by hand instead of through CreateRuntimegroupCommand, so no "RuntimegroupInfo"
            // argument is added, only the runtimegroup and the sub type.
            ICommand command = commandProcessor.CreateCommand("S7FP.ChangeFobSubType");

            // A fresh collection replaces whatever CreateCommand supplied, so no earlier arguments
            // are carried over.
            command.Arguments = new NameObjectCollection();
            command.Arguments.Add("FRuntimegroup", fRuntimegroup);
            command.Arguments.Add("OBSubType", fobSubType);

            return commandProcessor.Execute(command);
        }

        /// <summary> 
        /// S7FPs the .change communication block DA communication block DA execute type executes the S7FP.ChangeCommunicationBlock Command.
        /// </summary>
        /// <param name="commandProcessor">The command processor.</param>
        /// <param name="fRuntimegroup">The runtimegroupFOM.</param>
        /// <param name="communicationBlock">The communication block.</param>
        /// <returns></returns>
        public static ICommand ExecuteChangeCommunicationBlock(
            ICommandProcessor commandProcessor,
            IFRuntimegroup fRuntimegroup,
            IOfflineBlockBase communicationBlock)
        {
            if (commandProcessor == null)
            {
                throw new ArgumentNullException("commandProcessor");
            }

            // Communication blocks are unwrapped as IDataBlock, unlike the IBlock used for
            // calling, main safety and IDB blocks. The "DataBlock" key is shared with
            // ExecuteAddCommunicationBlock.
            return commandProcessor.Execute(
                CreateRuntimegroupCommand<IDataBlock>(
                    commandProcessor: commandProcessor,
                    commandId: "S7FP.ChangeCommunicationBlock",
                    fRuntimegroup: fRuntimegroup,
                    blockArgument: "DataBlock",
                    block: communicationBlock));
        }

        /// <summary>
        /// S7FPs the .change main safety IDB DA instance data block DA execute type executes the S7FP.ChangeIDB Command.
        /// </summary>
        /// <param name="commandProcessor">The command processor.</param>
        /// <param name="fRuntimegroup">The runtimegroupFOM.</param>
        /// <param name="instanceDataBlock">The instance data block.</param>
        /// <returns></returns>
        public static ICommand ExecuteChangeMainSafetyIdb(
            ICommandProcessor commandProcessor,
            IFRuntimegroup fRuntimegroup,
            IOfflineBlockBase instanceDataBlock)
        {
            if (commandProcessor == null)
            {
                throw new ArgumentNullException("commandProcessor");
            }

            // The instance data block goes in under the "IDB" key, unwrapped as IBlock.
            return commandProcessor.Execute(
                CreateRuntimegroupCommand<IBlock>(
                    commandProcessor: commandProcessor,
                    commandId: "S7FP.ChangeIDB",
                    fRuntimegroup: fRuntimegroup,
                    blockArgument: "IDB",
                    block: instanceDataBlock));
        }

        /// <summary> 
        /// S7FPs the .change main safety block DA main safety block DA execute type executes the S7FP.ChangeMainSafetyBlock  Command.
        /// </summary>
        /// <param name="commandProcessor">The command processor.</param>
        /// <param name="fRuntimegroup">The runtimegroupFOM.</param>
        /// <param name="mainSafetyBlock">The main safety block.</param>
        /// <returns></returns>
        public static ICommand ExecuteChangeMainSafetyBlock(
            ICommandProcessor commandProcessor,
            IFRuntimegroup fRuntimegroup,
            IOfflineBlockBase mainSafetyBlock)
        {
            if (commandProcessor == null)
            {
                throw new ArgumentNullException("commandProcessor");
            }

            return commandProcessor.Execute(
                CreateRuntimegroupCommand<IBlock>(
                    commandProcessor: commandProcessor,
                    commandId: "S7FP.ChangeMainSafetyBlock",
                    fRuntimegroup: fRuntimegroup,
                    blockArgument: "MainSafetyBlock",
                    block: mainSafetyBlock));
        }

        /// <summary> 
        /// S7FPs the .add communication block DA communication block DA execute type executes the S7FP.AddCommunicationBlock Command.
        /// </summary>
        /// <param name="commandProcessor">The command processor.</param>
        /// <param name="fRuntimegroup">The runtimegroupFOM.</param>
        /// <param name="communicationBlock">The communication block.</param>
        /// <returns></returns>
        public static ICommand ExecuteAddCommunicationBlock(
            ICommandProcessor commandProcessor,
            IFRuntimegroup fRuntimegroup,
            IOfflineBlockBase communicationBlock)
        {
            if (commandProcessor == null)
            {
                throw new ArgumentNullException("commandProcessor");
            }

            // Uses the same argument key and block type as ExecuteChangeCommunicationBlock. Only
            // the command id differs.
            return commandProcessor.Execute(
                CreateRuntimegroupCommand<IDataBlock>(
                    commandProcessor: commandProcessor,
                    commandId: "S7FP.AddCommunicationBlock",
                    fRuntimegroup: fRuntimegroup,
                    blockArgument: "DataBlock",
                    block: communicationBlock));
        }

        /// <summary> 
        /// S7FPs the remove communication block DA execute type executes the S7FP.RemoveCommunicationBlock Command.
        /// </summary>
        /// <param name="commandProcessor">The command processor.</param>
        /// <param name="fRuntimegroup">The runtimegroupFOM.</param>
        /// <returns></returns>
        public static ICommand ExecuteRemoveCommunicationBlock(
            ICommandProcessor commandProcessor,
            IFRuntimegroup fRuntimegroup)
        {
            if (commandProcessor == null)
            {
                throw new ArgumentNullException("commandProcessor");
            }

            // No block argument: the command receives just the runtimegroup and its info.
            return commandProcessor.Execute(CreateRuntimegroupCommand(
                commandProcessor: commandProcessor,
                commandId: "S7FP.RemoveCommunicationBlock",
                fRuntimegroup: fRuntimegroup));
        }

        /// <summary> 
        /// S7FPs the .change runtimegroup maximum cycle time d max cycle time execute type executes the S7FP.ChangeRuntimegroupMaxCycletime Command.
        /// </summary>
        /// <param name="commandProcessor">The command processor.</param>
        /// <param name="fRuntimegroup">The runtimegroupFOM.</param>
        /// <param name="maxCycleTime">The maximum cycle time.</param>
        /// <returns></returns>
        public static ICommand ExecuteChangeRuntimegroupMaxCycleTime(
            ICommandProcessor commandProcessor,
            IFRuntimegroup fRuntimegroup,
            int maxCycleTime)
        {
            if (commandProcessor == null)
            {
                throw new ArgumentNullException("commandProcessor");
            }

            ICommand command = CreateRuntimegroupCommand(
                commandProcessor: commandProcessor,
                commandId: "S7FP.ChangeRuntimegroupMaxCycletime",
                fRuntimegroup: fRuntimegroup);

            // The value is passed through unchanged. No range check is made here.
            command.Arguments.Add("MaxCycleTime", maxCycleTime);

            return commandProcessor.Execute(command);
        }

        /// <summary> 
        /// S7FPs the .change runtimegroup warn cycle time d warn cycle time execute type executes the S7FP.ChangeRuntimegroupWarnCycletime Command.
        /// </summary>
        /// <param name="commandProcessor">The command processor.</param>
        /// <param name="fRuntimegroup">The runtimegroupFOM.</param>
        /// <param name="warnCycleTime">The warn cycle time.</param>
        /// <returns></returns>
        public static ICommand ExecuteChangeRuntimegroupWarnCycleTime(
            ICommandProcessor commandProcessor,
            IFRuntimegroup fRuntimegroup,
            int warnCycleTime)
        {
            if (commandProcessor == null)
            {
                throw new ArgumentNullException("commandProcessor");
            }

            ICommand command = CreateRuntimegroupCommand(
                commandProcessor: commandProcessor,
                commandId: "S7FP.ChangeRuntimegroupWarnCycletime",
                fRuntimegroup: fRuntimegroup);

            // The value is passed through unchanged. No range check is made here.
            command.Arguments.Add("WarnCycleTime", warnCycleTime);

            return commandProcessor.Execute(command);
        }

        /// <summary> 
        /// Change the name of the IDB from Runtimegroup System Data area.
        /// </summary>
        /// <param name="commandProcessor">The command processor.</param>
        /// <param name="fRuntimegroup">The runtimegroup.</param>
        /// <param name="newName">The new name of the instance data block.</param>
        /// <returns></returns>
        public static ICommand ExecuteChangeRtgSysInfoIdbNameBlock(
            ICommandProcessor commandProcessor,
            IFRuntimegroup fRuntimegroup,
            string newName)
        {
            if (commandProcessor == null)
            {
                throw new ArgumentNullException("commandProcessor");
            }
            // This null check is needed here because fRuntimegroup is dereferenced below to read
            // its control blocks.
            if (fRuntimegroup == null)
            {
                throw new ArgumentNullException("fRuntimegroup");
            }
            ICommand command = CreateRuntimegroupCommand(
                commandProcessor: commandProcessor,
                commandId: "S7FP.ChangeRtgSysinfoName",
                fRuntimegroup: fRuntimegroup);

            command.Arguments.Add("ArgumentRtgSysinfoName", newName);
            // The block being renamed is always the Control1Instance of the group's control
            // blocks. The caller only supplies the new name.
            command.Arguments.Add("ArgumentRtgSysinfo", fRuntimegroup.ControlBlocks.Control1Instance);

            return commandProcessor.Execute(command);
        }

        /// <summary> 
        /// Changes the pre process block D executes the S7FP.ChangePreProcessingBlock Command.
        /// </summary>
        /// <param name="commandProcessor">The command processor.</param>
        /// <param name="fRuntimegroup">The RuntimegroupInfo.</param>
        /// <param name="fCpuCoreObject">The Controller target.</param>        
        /// <param name="block">The block.</param>
        /// <returns></returns>
        public static ICommand ExecuteChangePreProcessingBlock(
            ICommandProcessor commandProcessor,
            IRuntimegroupInfo fRuntimegroup,
            ICoreObject fCpuCoreObject,
            ICoreObject block)
        {
            if (commandProcessor == null)
            {
                throw new ArgumentNullException("commandProcessor");
            }
            if (fRuntimegroup == null)
            {
                throw new ArgumentNullException("fRuntimegroup");
            }
            // Both the runtimegroup info and the controller target become command arguments, so
            // both are required. The block itself is not checked here.
            if (fCpuCoreObject == null)
            {
                throw new ArgumentNullException("fCpuCoreObject");
            }
            // Pre- and post-processing share one builder and differ only in command id and
            // argument key.
            ICommand command = CreatePrePostProcessingCommand(
                commandProcessor: commandProcessor,
                commandId: "S7FP.ChangePreProcessingBlock",
                blockArgument: "PreProcessingBlock",
                fRuntimegroup: fRuntimegroup,
                fCpuCoreObject: fCpuCoreObject,
                block: block);

            return commandProcessor.Execute(command);
        }

        /// <summary> 
        /// Changes the post process block D executes the S7FP.ChangePostProcessingBlock Command.
        /// </summary>
        /// <param name="commandProcessor">The command processor.</param>
        /// <param name="fRuntimegroup">The RuntimegroupInfo.</param>
        /// <param name="fCpuCoreObject">The Controller target.</param>       
        /// <param name="block">The block.</param>
        /// <returns></returns>
        public static ICommand ExecuteChangePostProcessingBlock(
            ICommandProcessor commandProcessor,
            IRuntimegroupInfo fRuntimegroup,
            ICoreObject fCpuCoreObject,
            ICoreObject block)
        {
            if (commandProcessor == null)
            {
                throw new ArgumentNullException("commandProcessor");
            }
            if (fRuntimegroup == null)
            {
                throw new ArgumentNullException("fRuntimegroup");
            }
            if (fCpuCoreObject == null)
            {
                throw new ArgumentNullException("fCpuCoreObject");
            }
            ICommand command = CreatePrePostProcessingCommand(
                commandProcessor: commandProcessor,
                commandId: "S7FP.ChangePostProcessingBlock",
                blockArgument: "PostProcessingBlock",
                fRuntimegroup: fRuntimegroup,
                fCpuCoreObject: fCpuCoreObject,
                block: block);

            return commandProcessor.Execute(command);
        }

        /// <summary> 
        /// Creates the runtimegroup command S7FP.CreateRuntimegroup.
        /// </summary>
        /// <param name="commandProcessor">The command processor.</param>
        /// <param name="controllerTarget">The controller target.</param>
        /// <param name="runtimegroupName">Name of the runtimegroup.</param>
        /// <param name="cycleTime">The watchdog time.</param>
        /// <param name="nameInterrupt">The interrupt name.</param>
        /// <param name="nameMainSafety">The name main safety.</param>
        /// <param name="namePreProcessor">The name of pre processor.</param>
        /// <param name="namePostProcessor">The name of post processor.</param>
        /// <param name="numberInterrupt">The interrupt number.</param>
        /// <param name="numberMainSafety">The number main safety.</param>
        /// <param name="numberPreProcessor">The number pre processor.</param>
        /// <param name="numberPostProcessor">The number post processor.</param>
        /// <param name="mainSafetyBlockType">Type of the main safety block.</param>
        /// <param name="mainSafetyBlock">The main safety block.</param>
        /// <param name="mainSafetyIdb">The main safety idb.</param>
        /// <param name="nameIdb">The Idb name.</param>
        /// <param name="numberIdb">The Idb number.</param>
        /// <param name="interruptBlock">The interrupt block.</param>
        /// <param name="interruptBlockType">Type of the interrupt block.</param>
        /// <returns> The created Command.</returns>
        private static ICommand CreateRumtimegroupCreateCommand(
            ICommandProcessor commandProcessor,
            ICoreObject controllerTarget,
            string runtimegroupName,
            int cycleTime,
            string nameInterrupt,
            string nameMainSafety,
            string namePreProcessor,
            string namePostProcessor,
            int numberInterrupt,
            int numberMainSafety,
            int numberPreProcessor,
            int numberPostProcessor,
            BlockClass mainSafetyBlockType,
            IOfflineBlockBase mainSafetyBlock,
            IOfflineBlockBase mainSafetyIdb,
            string nameIdb,
            int numberIdb,
            IOfflineBlockBase interruptBlock,
            BlockClass interruptBlockType)
        {
            // Shared by the classic and plus create paths. Arguments that are optional are added
            // only when they apply, so the command sees a missing key rather than a placeholder
            // value.
            ICommand command = commandProcessor.CreateCommand("S7FP.CreateRuntimegroup");

            // A fresh collection is used, so nothing supplied by CreateCommand survives.
            command.Arguments = new NameObjectCollection();
            command.Arguments.Add("ControllerTarget", controllerTarget);
            command.Arguments.Add("RuntimegroupName", runtimegroupName);
            command.Arguments.Add("CycleTime", cycleTime);
            command.Arguments.Add("NameInterrupt", nameInterrupt);
            command.Arguments.Add("NameMainSafety", nameMainSafety);
            command.Arguments.Add("NumberInterrupt", numberInterrupt);
            command.Arguments.Add("NumberMainSafety", numberMainSafety);
            command.Arguments.Add("BlockTypeMainSafety", mainSafetyBlockType);
            // A null block becomes a null argument rather than an exception (see GetIecplBlock).
            command.Arguments.Add("IBlockMainSafety", GetIecplBlock<IBlock>(mainSafetyBlock));
            command.Arguments.Add("IBlockInterrupt", GetIecplBlock<IBlock>(interruptBlock));
            command.Arguments.Add("BlockTypeInterrupt", interruptBlockType);

            // The IDB block, name and number are sent only for DB-type main safety. For any other
            // type they are dropped even if the caller passed values.
            if (mainSafetyBlockType == BlockClass.DB)
            {
                command.Arguments.Add("IBlockIDB", GetIecplBlock<IBlock>(mainSafetyIdb));
                command.Arguments.Add("NameIDB", nameIdb);
                command.Arguments.Add("NumberIDB", numberIdb);
            }

            // A null or empty name leaves out both name and number, so the number is never sent on
            // its own. Example: the classic path passes an empty string and -1, and neither
            // arrives.
            if (!string.IsNullOrEmpty(namePreProcessor))
            {
                command.Arguments.Add("NamePreProcessor", namePreProcessor);
                command.Arguments.Add("NumberPreProcessor", numberPreProcessor);
            }

            // Same rule as the pre-processor: the post-processor number only travels with a
            // non-empty name.
            if (!string.IsNullOrEmpty(namePostProcessor))
            {
                command.Arguments.Add("NamePostProcessor", namePostProcessor);
                command.Arguments.Add("NumberPostProcessor", numberPostProcessor);
            }

            return command;
        }

        /// <summary>
        /// Gets the ibase block.
        /// </summary>
        /// <typeparam name="T"> Specific block.</typeparam>
        /// <param name="block">The block.</param>
        /// <returns> Block needed for command interface.</returns>
        private static T GetIecplBlock<T>(IOfflineBlockBase block) where T : class, IBlock
        {
            // A null block maps to null, so optional blocks such as a missing IDB can still be
            // added as arguments.
            if (block == null)
            {
                return null;
            }

            return block.ExtractEncapsulatedBlock<T>();
        }

        /// <summary>
        /// Creates the runtimegroup command.
        /// </summary>
        /// <param name="commandProcessor">The command processor.</param>
        /// <param name="commandId"> The typ of the command id with is executed.</param>
        /// <param name="fRuntimegroup">The fruntimegroup.</param>
        /// <param name="blockArgument"> The parameter name with the specific block.</param>
        /// <param name="block"> The created Block.</param>
        /// <returns> Returns the created command.</returns>
        private static ICommand CreateRuntimegroupCommand<T>(
            ICommandProcessor commandProcessor,
            string commandId,
            IFRuntimegroup fRuntimegroup,
            string blockArgument,
            IOfflineBlockBase block)
            where T : class, IBlock
        {
            ICommand command = commandProcessor.CreateCommand(commandId);

            // Each of these commands carries both the runtimegroup object and the
            // IRuntimegroupInfo attribute set taken from it.
            command.Arguments = new NameObjectCollection()
            {
                { "FRuntimegroup", fRuntimegroup }, { "RuntimegroupInfo", GetRuntimegroupInfo(fRuntimegroup) }
            };

            // A null argument name means the command has no block argument. The non-generic
            // overload relies on this.
            if (blockArgument != null)
            {
                AddBlockArgument<T>(command, blockArgument, block);
            }

            return command;
        }

        /// <summary>
        /// Creates the runtimegroup command.
        /// </summary>
        /// <param name="commandProcessor">The command processor.</param>
        /// <param name="commandId"> The typ of the command id with is executed.</param>
        /// <param name="fRuntimegroup">The fruntimegroup.</param>
        /// <returns>Returns the created command.</returns>
        private static ICommand CreateRuntimegroupCommand(
            ICommandProcessor commandProcessor,
            string commandId,
            IFRuntimegroup fRuntimegroup)
        {
            // The IBlock type argument has no effect here, because no block is added when
            // blockArgument is null.
            return CreateRuntimegroupCommand<IBlock>(commandProcessor, commandId, fRuntimegroup, null, null);
        }

        /// <summary>
        /// Adds the block argument with the specific blocktype.
        /// </summary>
        /// <typeparam name="T">The specific blocktype.</typeparam>
        /// <param name="command">The command.</param>
        /// <param name="argument">The argument name.</param>
        /// <param name="block">The block.</param>
        private static void AddBlockArgument<T>(ICommand command, string argument, IOfflineBlockBase block)
            where T : class, IBlock
        {
            // Unlike GetIecplBlock, block is not checked for null before being unwrapped.
            command.Arguments.Add(argument, block.ExtractEncapsulatedBlock<T>());
        }

        /// <summary>
        /// Gets the runtimegroup information.
        /// </summary>
        /// <param name="fRuntimegroup">The fRuntimegroup.</param>
        /// <returns> Business logic.</returns>
        private static IRuntimegroupInfo GetRuntimegroupInfo(IFRuntimegroup fRuntimegroup)
        {
            return fRuntimegroup.ExtractEncapsulatedCoreObject().GetAttributeSet<IRuntimegroupInfo>();
        }

        /// <summary>
        /// Creates the pre post processing command.
        /// </summary>
        /// <param name="commandProcessor">The command processor.</param>
        /// <param name="commandId">The typ of the command id with is executed.</param>
        /// <param name="blockArgument">The block argument.</param>
        /// <param name="fRuntimegroup">The fruntimegroup.</param>
        /// <param name="fCpuCoreObject">The fCpu corecommand object.</param>
        /// <param name="block">The block.</param>
        /// <returns> Returns the created command.</returns>
        private static ICommand CreatePrePostProcessingCommand(
            ICommandProcessor commandProcessor,
            string commandId,
            string blockArgument,
            IRuntimegroupInfo fRuntimegroup,
            ICoreObject fCpuCoreObject,
            ICoreObject block)
        {
            ICommand command = commandProcessor.CreateCommand(commandId);
            // This adds to the collection CreateCommand supplied instead of replacing it.
            NameObjectCollection arguments = command.Arguments;

            arguments.Add("RuntimegroupInfo", fRuntimegroup);
            arguments.Add("ControllerTarget", fCpuCoreObject);
            arguments.Add(blockArgument, Safety.Common.Helper.BusinessLogicHelper.GetBlock(block));
            // Always sent as false for pre- and post-processing changes.
            arguments.Add("RequiresInputValidation", false);

            return command;
        }
    }
}
