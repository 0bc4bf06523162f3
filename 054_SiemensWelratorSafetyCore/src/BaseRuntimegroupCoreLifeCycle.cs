using System;
using System.Linq;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Model.CPU;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;


namespace Siemens.Welrator.Safety.Core
{
    /// <summary>
    /// Implementation of <see cref="Interface.IRuntimegroupCoreLifeCycle"/> that should
    /// be used to create and remove <see cref="IFRuntimegroup"/> during the process.
    /// </summary>
    internal abstract class BaseRuntimegroupCoreLifeCycle : IRuntimegroupCoreLifeCycle
    {
        /// <summary>
        /// Resetting the overall signature goes through this container; every change that touches
        /// the safety program structure must end with that reset.
        /// </summary>
        private readonly IFailsafeData m_FailsafeData;
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="blockService">The Tialanguages block service to use</param>
        /// <param name="failsafeData">the failsafe data container to use</param>
        /// <param name="coreObjectCreator">core object creator to create and add certain objects to the model</param>
        protected BaseRuntimegroupCoreLifeCycle(IBlockService blockService, IFailsafeData failsafeData, ICoreObjectCreator coreObjectCreator)
        {
            m_FailsafeData = failsafeData;
            BlockService = blockService;
            CoreObjectCreator = coreObjectCreator;
        }

        /// <summary>
        /// The default maximum cycle time assigned to a newly created runtimegroup
        /// </summary>
        protected int DefaultRTGMaxCycleTime { get; set; }

        /// <summary>
        /// The blockservice to use
        /// </summary>
        private IBlockService BlockService { get; set; }

        /// <summary>
        /// the core object creator to delete objects that are added manually
        /// </summary>
        private ICoreObjectCreator CoreObjectCreator { get; set; }

        /// <summary>
        /// Creates a new TIArunitGroup in the specific CPU.
        /// </summary>
        /// <param name="cpu">the CPU to add the TIArunitGroup</param>
        /// <param name="runtimegroupName">the name of the TIArunitGroup</param>
        /// <param name="obBlock">the ob block to add</param>
        /// <param name="mainSafetyBlock">the main safety block</param>
        /// <param name="mainSafetyIDB">the main safete idb block</param>
        /// <returns>the resulting TIArunitGroup. If something fails the result is invalid.</returns>
        public abstract IFRuntimegroup CreateRuntimegroup(IFCpu cpu, string runtimegroupName, IOfflineBlockBase obBlock, IFCodeBlock mainSafetyBlock, IFInstanceDataBlock mainSafetyIDB);

        /// <summary>
        /// Deletes a TIArunitGroup.
        /// </summary>
        /// <param name="runtimegroup">the TIArunitGroup to remove</param>
        /// <returns>True if successful, otherwise false.</returns>
        public abstract bool DeleteRuntimegroup(IFRuntimegroup runtimegroup);

        /// <summary>
        /// Changes the cyclic interupt of the given runtimegroup
        /// </summary>
        /// <param name="runtimeGroup">the runtimegroup</param>
        /// <param name="cyclicInterrupt">the new cyclic interupt</param>
        /// <returns>true, if successful; otherwise false.</returns>
        public abstract bool ChangeRuntimegroupCyclicInterrupt(IFRuntimegroup runtimeGroup, IOfflineBlockBase cyclicInterrupt);


        /// <summary>
        /// This method changes the call of the OB in which the safetyMain block is called.
        /// <br/>
        /// If there is no OB, the safetyMain block will be called in an other block.
        /// <br/>
        /// So a failsafe free block is searching which contains a call of the old safetyMain or IDB block (if sSafety is false).
        /// <br/>
        /// It may be the call that the safetyMain IDB is right before the first or after the last TIA statement in the failsafefree block, created by user program.
        /// <br/>
        /// Than the first or the last TIA statement is replaced by a CALL of the new safetyMain and the new safetyMain IDB.
        /// <br/>
        /// If sSafety is true the safety main call is searched in a safety free block.
        /// <br/>
        /// All operations are encapsulated in  a safteyfreespace
        /// </summary>
        /// <param name="safetyMainCaller">safetyMainCaller the OB in which or in whose subfunctions, the safety main is called.</param>
        /// <param name="oldSafetyMainCode">the old safety main block, which might not exist</param>
        /// <param name="oldSafetMainIdbData">the idb block data, which might not exist</param>
        /// <param name="newSafetyMainCode">new safety main code block that is used</param>
        protected abstract bool ChangeSafetyMainCallInOB(IOfflineBlockBase safetyMainCaller, IFBlock oldSafetyMainCode, IFInstanceDataBlock oldSafetMainIdbData, IFBlock newSafetyMainCode);

        /// <summary>
        /// Changes the IDB used when the safetyMain is called in a TIA block (subfunction or real OB).
        /// <br/>
        /// It calls <see cref="ChangeSafetyMainCallInOB"/> to do the actual work
        /// </summary>
        /// <param name="safetyMainCaller">safetyMainCaller the OB in which or in whose subfunctions, the safety main is called.</param>
        /// <param name="oldSafetyMainCode">the old safety main block, which might not exist</param>
        /// <param name="oldSafetMainIdbData">the idb block data, which might not exist</param>
        /// <param name="newSafetyMainIdbData">new safety main code block that is used</param>
        protected abstract bool ChangeSafetyMainIDBInOB(IOfflineBlockBase safetyMainCaller, IFBlock oldSafetyMainCode, IFInstanceDataBlock oldSafetMainIdbData, IFInstanceDataBlock newSafetyMainIdbData);

        /// <summary>
        /// Change the safety Main of the TIA run grou
        /// </summary>
        /// <param name="runtimeGroup">Runtime group for which safety main has to be changed</param>
        /// <param name="safetyMain">new safetymain</param>
        /// <returns>true, if successful; otherwise false.</returns>
        public virtual bool ChangeRuntimegroupSafetyMain(IFRuntimegroup runtimeGroup, IFBlock safetyMain)
        {
            // A null group is rejected up front because its MainBlocks is dereferenced right
            // after; a null safetyMain is not checked here and is passed on as it is.
            if (runtimeGroup == null)
            {
                throw new ArgumentNullException("runtimeGroup");
            }

            IFRuntimegroupMainBlocks mainBlocks = runtimeGroup.MainBlocks;
            // The current caller, block and IDB are read before anything is reassigned, so the
            // override still sees the old blocks it has to find in the caller. Absent parts are
            // passed as null rather than read, which the override must accept. Its bool result is
            // ignored and this method still returns true.
            ChangeSafetyMainCallInOB(
                mainBlocks.HasSafetyMainCaller ? mainBlocks.SafetyMainCaller : null,
                mainBlocks.HasMainSafetyBlock ? mainBlocks.MainSafetyBlock : null, 
                mainBlocks.HasMainSafetyIDB ? mainBlocks.MainSafetyIDB : null, 
                safetyMain);

            // Must run before MainSafetyBlock is reassigned, otherwise the failsafe intent would
            // be cleared on the new block instead of the old one.
            RemoveFailsafeIntentOfMainSafetyBlock(runtimeGroup);

            // do this after call of ChangeSafetyMainCallinOB to get the original safetyfree and safey blocks.
            mainBlocks.MainSafetyBlock = safetyMain;

            // safety is Updated --> overall signature has to be set to inconsistant state
            ResetOverallSignature(runtimeGroup.FCpu);
            // Always true once the group is non-null; a failed call swap is not reported to the
            // caller.
            return true;
        }

        /// <summary>
        /// automatically set failsafe intent of main safety block of runtimegroup to false when the runtimegroup is deleted
        /// </summary>
        /// <param name="runtimeGroup"></param>
        protected void RemoveFailsafeIntentOfMainSafetyBlock(IFRuntimegroup runtimeGroup)
        {
            // Both checks are needed: the group may have no valid main safety, or the main blocks
            // may hold no safety block at all, and in either case there is nothing to clear.
            if (runtimeGroup.HasValidMainSafety && runtimeGroup.MainBlocks.HasMainSafetyBlock)
            {
                runtimeGroup.MainBlocks.MainSafetyBlock.HasFailsafeIntent = false;
            }
        }

        /// <summary>
        /// Change the safety Main IDB of the TIA run grou
        /// </summary>
        /// <param name="runtimeGroup">Runtime group for which safety main idb has to be changed</param>
        /// <param name="safetyMainIdb">new safetymain idb</param>
        /// <returns>true, if successful; otherwise false.</returns>
        public virtual bool ChangeRuntimegroupSafetyMainIDB(IFRuntimegroup runtimeGroup, IFInstanceDataBlock safetyMainIdb)
        {             
            // Same contract as the safety main swap: the group must be non-null, while the new IDB
            // may be anything the override accepts.
            if (runtimeGroup == null)
            {
                throw new ArgumentNullException("runtimeGroup");
            }

            IFRuntimegroupMainBlocks mainBlocks = runtimeGroup.MainBlocks;
            // The old blocks are passed before the IDB property is overwritten, so the override
            // can still locate the old IDB call. Unlike the safety main swap, the failsafe intent
            // of the main safety block is left untouched here.
            ChangeSafetyMainIDBInOB(
                mainBlocks.HasSafetyMainCaller ? mainBlocks.SafetyMainCaller : null,
                mainBlocks.HasMainSafetyBlock ? mainBlocks.MainSafetyBlock : null, 
                mainBlocks.HasMainSafetyIDB ? mainBlocks.MainSafetyIDB : null, 
                safetyMainIdb);

            // do this after call of ChangeSafetyMainIDBinOB to get the original safetyfree and safey blocks.
            mainBlocks.MainSafetyIDB = safetyMainIdb;

            // safety is Updated --> overall signature has to be set to inconsistant state
            ResetOverallSignature(runtimeGroup.FCpu);
            // Returned regardless of what ChangeSafetyMainIDBInOB reported.
            return true;
        }

        /// <summary>
        /// Methode to set the PreProcessingBlock of a Runtimegroup.
        /// Currently, this method is only overwritten for Runtimegroups of first generation.
        /// </summary>
        /// <param name="runtimeGroup">Runtime group for which the PreProcessingBlock should be set</param>
        /// <param name="preProcessingBlock">the new preProcessingBlock</param>
        public virtual void ChangeRuntimegroupPreProcessingBlock(IFRuntimegroup runtimeGroup, ICodeBlockBase preProcessingBlock)
        {            
        }

        /// <summary>
        /// Methode to set the PostProcessingBlock of a Runtimegroup.
        /// Currently, this method is only overwritten for Runtimegroups of first generation.
        /// </summary>
        /// <param name="runtimeGroup">Runtime group for which the ChangeRuntimegroupPostProcessingBlock should be set</param>
        /// <param name="postProcessingBlock">the new postProcessingBlock</param>
        public virtual void ChangeRuntimegroupPostProcessingBlock(IFRuntimegroup runtimeGroup, ICodeBlockBase postProcessingBlock)
        {            
        }

        /// <summary>
        /// Adds a TIArunitGroup communication to a specific TIArunitGroup.
        /// </summary>
        /// <param name="runtimegroup">the TIArunitGroup to add the communication</param>
        /// <param name="communicationDb">the communication data block</param>
        /// <returns>the new communication. If something fails the result is invalid.</returns>
        public virtual IFRuntimegroupCommunication AddRuntimegroupCommunication(IFRuntimegroup runtimegroup, IFSharedDataBlock communicationDb)
        {            
            // Creation is delegated to the core object creator; no null check is made here on the
            // group or the data block.
            return CoreObjectCreator.AddRuntimegroupCommunication(runtimegroup, communicationDb);
        }

        /// <summary>
        /// Changes the communication block of the communication object
        /// </summary>
        /// <param name="communication">The communication object to modify</param>
        /// <param name="newCommunicationDb">The new communication datablock to use</param>
        /// <returns>true, if successful; otherwise false.</returns>
        public virtual bool ChangeRuntimegroupCommunication(IFRuntimegroupCommunication communication, IFSharedDataBlock newCommunicationDb)
        {
            // Only the communication object must be non-null; a null data block is passed through
            // and unlinks the block, as RemoveRuntimegroupCommunication relies on.
            if (communication == null)
            {
                throw new ArgumentNullException("communication");
            }

            // Always reports success; any failure inside SetCommunicationBlock surfaces as an
            // exception, not as false.
            communication.SetCommunicationBlock(newCommunicationDb);
            return true;
        }

        /// <summary>
        /// Removes an existing communication from the given run time group.
        /// </summary>
        /// <param name="communication">the communication object to be removed</param>
        /// <returns>true if the object was removed, false if the object was not valid</returns>
        public virtual bool RemoveRuntimegroupCommunication(IFRuntimegroupCommunication communication)
        {
            if (communication == null)
            {
                throw new ArgumentNullException("communication");
            }

            // An invalid communication is neither unlinked nor deleted, and the caller gets false.
            if (communication.IsValid)
            {
                // Unlink the communication data block if present - in case of
                // partially generated release companion '!new!' data block is not
                // backed by a valid Core object and ChangeRuntimegroupCommunication would fail.
                communication.SetCommunicationBlock(null);

                // Delete runs only after the data block has been unlinked, so the block itself is
                // not removed together with the communication.
                communication.Delete();
                return true;
            }

            return false;
        }

        /// <summary>
        /// Creates a new Interface.FOM.IFRunitGroup with everything implied, including IFRunitGroupCommunication.
        /// </summary>
        /// <param name="cpu">the CPU to add the IFRunitGroup</param>
        /// <param name="runtimegroupName">the name of the IFRunitGroup</param>
        /// <param name="obBlock">the obBlock to be used</param> 
        /// <param name="mainSafetyBlock">the mainSafety FB will be overwritten during creation of IFRunitGroup and so an intermediate FB has to be created for first failsafe RTG to generate the structure </param>
        /// <param name="mainSafetyIDB">the mainSafety IDB will be overwritten during creation of IFRunitGroup and so an intermediate IDB has to be created for first failsafe RTG to generate the structure </param>
        /// <returns> the new IFRuntimegroup. If something fails the result is invalid (with IsValid false)</returns>
        protected virtual IFRuntimegroup CreateRuntimegroupInternal(IFCpu cpu, string runtimegroupName, IOfflineBlockBase obBlock, IFCodeBlock mainSafetyBlock, IFInstanceDataBlock mainSafetyIDB)
        {
            // create the Backbone
            IFRuntimegroup runitGroup = CreateCoreRuntimegroupInfo(cpu, runtimegroupName);
            
            // create the subobjects
            if ((runitGroup != null) && (runitGroup.IsValid))
            {
                // the MainBlocks Subobject
                IFRuntimegroupMainBlocks mainBlocks = runitGroup.MainBlocks;
                // Each main block is only set when one is supplied; a null argument leaves the
                // group's default in place rather than clearing it.
                if (mainSafetyBlock != null)
                {
                    mainBlocks.MainSafetyBlock = mainSafetyBlock;
                }

                if (mainSafetyIDB != null)
                {
                    mainBlocks.MainSafetyIDB = mainSafetyIDB;
                }

                if (obBlock != null)
                {
                    mainBlocks.SafetyMainCaller = obBlock;
                }
                // Every new group starts with the default cycle time, which derived classes must
                // set before creation, otherwise it stays 0.
                mainBlocks.MaxCycleTime = DefaultRTGMaxCycleTime;
            }

            // May be null or invalid when the backbone could not be created; callers must check
            // both.
            return runitGroup;
        }

        /// <summary>
        /// Removes a run time group including the run time group communication
        /// </summary>
        /// <param name="runtimegroup">The runtime group to be deleted</param>
        /// <returns>true, if successful; otherwise false.</returns>
        protected bool DeleteRuntimegroupInternal(IFRuntimegroup runtimegroup)
        {
            // A null group is reported as false instead of throwing, unlike the change methods.
            if (runtimegroup != null)
            {                
                // The CPU is captured first because the group is deleted before the signature
                // reset needs it.
                IFCpu cpu = runtimegroup.FCpu;
                // removes the fb Location and the fb LocationReference if needed
                RemoveFCallBlocks(cpu, runtimegroup);

                // remove the communication db
                if (runtimegroup.HasCommunication && runtimegroup.Communication.HasCommunicationBlock)
                {
                    // The data block is unlinked before the group is deleted so that it is not
                    // removed along with the group's communication.
                    runtimegroup.Communication.SetCommunicationBlock(null);
                }

                //remove the failsafe intent of the main safety block of the tia run time group
                RemoveFailsafeIntentOfMainSafetyBlock(runtimegroup);

                // now, we may delete the rtGroup using the standard method.
                runtimegroup.Delete();
                // Deleting a group changes the safety program, so the overall signature is reset
                // after the deletion.
                ResetOverallSignature(cpu);
                return true;
            }

            return false;
        }

        /// <summary>
        /// This method tries to create a new Runitgroup Info object including all Subobject  below the given Safeprogram
        /// </summary>
        /// <param name="cpu">the cpu where the runitgroups are stored</param>
        /// <param name="runtimegroupName">runtimegroup's name</param>
        /// <returns>a new runitgroupinfo</returns>
        protected IFRuntimegroup CreateCoreRuntimegroupInfo(IFCpu cpu, string runtimegroupName)
        {
            return CoreObjectCreator.CreateCoreRuntimegroupInfo(cpu, runtimegroupName);
        }

        /// <summary>
        /// Removes the F_call blocks as well as the locationReference of the F_call
        /// </summary>
        /// <param name="cpu">The cpu the runitgroup is belonging to.</param>
        /// <param name="runtimegroup">the runitgroup to remove both blocks from</param>
        private void RemoveFCallBlocks(IFCpu cpu, IFRuntimegroup runtimegroup)
        {
            // The call blocks are searched in the CPU's program block folder as a core object,
            // because BlockService works on core objects.
            ICoreObject programBlocks = cpu.ProgamBlockFolder.ExtractEncapsulatedCoreObject();
            // The name is built from the program block type and number; for example, function
            // block number 5 gives "FB5_Call1" and "FB5_Call2". Any block class other than
            // FunctionBlock yields the "FC" prefix.
            string fCallName = (runtimegroup.MainBlocks.ProgramblockType == (int)BlockClass.FunctionBlock ? "FB" : "FC");
            fCallName += runtimegroup.MainBlocks.ProgramBlockNumber.ToString();
            fCallName += "_Call";
            string fCallType1Name = fCallName + "1";
            string fCallType2Name = fCallName + "2";

            // remove F_Call1
            ICoreObject fCallType1 = BlockService.FindBlockByName(programBlocks, BlockClass.FunctionCall, fCallType1Name);
            // Either call block may be missing; each is deleted on its own, so one missing block
            // does not stop the other from being removed.
            if (fCallType1 != null)
            {
                fCallType1.Delete();
            }

            // remove F_Call2
            ICoreObject fCallType2 = BlockService.FindBlockByName(programBlocks, BlockClass.FunctionCall, fCallType2Name);
            if (fCallType2 != null)
            {
                fCallType2.Delete();
            }
        }

        /// <summary>
        /// Marks the overall signature of the CPU's fail-safe program as no longer consistent.
        /// </summary>
        private void ResetOverallSignature(IFCpu cpu)
        {
            m_FailsafeData.ResetOverallSignature(cpu);
        }
    }
}
