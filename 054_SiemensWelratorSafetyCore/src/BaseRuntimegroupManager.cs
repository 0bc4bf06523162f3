using System;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Welrator.Lang.Model.CPU;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Core.CommandTarget.Validation;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FailsafeLibrary;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.KnowHowProtection;

namespace Siemens.Welrator.Safety.Core
{
    /// <summary>
    /// constrains methods of runtimegroupManager
    /// </summary>
    internal abstract class BaseRuntimegroupManager : IRuntimegroupManager
    {
        
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="coreLifeCycle">the core life cycle service used to create and remove runtimegroups</param>
        /// <param name="blockCreator">the creator of the runtimegroup blocks</param>
        /// <param name="failsafeObjectFactory">the failsafe object creator </param>
        /// <param name="blockService">used block service</param>
        /// <param name="defaultBlocknameService">the service used to create default block names</param>
        /// <param name="runtimegroupBlFactory">the factory to create code blocks for runtimegroups</param>
        /// <param name="failsafeLibraryService">The FailSafe Library service</param>
        /// <param name="failsafeKnowHowProtection">The FailSafe KnowHow Protection service</param>
        /// <param name="blocksFinder">the service to check for uncompiled blocks</param>
        internal BaseRuntimegroupManager(IRuntimegroupCoreLifeCycle coreLifeCycle, IRuntimeGroupBlockCreator blockCreator, 
            IFailsafeObjectFactory failsafeObjectFactory, IBlockService blockService, IDefaultBlocknameService defaultBlocknameService, 
            IRuntimegroupBlFactory runtimegroupBlFactory, IFailsafeLibraryService failsafeLibraryService, 
            IFailsafeKnowHowProtection failsafeKnowHowProtection, IBlocksFinder blocksFinder)
        {
            // init the fields
            CoreLifeCycle = coreLifeCycle;
            // All services are stored without null checks; a missing one only shows up when it is
            // first used.
            BlockCreator = blockCreator;
            FailsafeObjectFactory = failsafeObjectFactory;           
            BlockService = blockService;
            DefaultBlocknameService = defaultBlocknameService;
            RuntimegroupBlFactory = runtimegroupBlFactory;
            FailsafeLibraryService = failsafeLibraryService;
            FailsafeKnowHowProtection = failsafeKnowHowProtection;
            BlocksFinder = blocksFinder;
         }

        /// <summary>
        /// core life cycle service of TIArunitgroupmanager
        /// </summary>
        protected IRuntimegroupCoreLifeCycle CoreLifeCycle { get; set; }

        /// <summary>
        ///TIArunitgroupmanager's block creator
        /// </summary>
        private IRuntimeGroupBlockCreator BlockCreator { get; set; }

        /// <summary>
        ///TIA failsafe subobject creator, used to create failsafe subobjects
        /// </summary>
        protected IFailsafeObjectFactory FailsafeObjectFactory { get; set; }

        /// <summary>
        /// TIALanguages BlockService
        /// </summary>
        protected IBlockService BlockService { get; set; }

        /// <summary>
        /// service to create defaul TIA block names
        /// </summary>
        protected IDefaultBlocknameService DefaultBlocknameService { get; set; }

        /// <summary>
        /// defines the subclass of the TIArunitgroup
        /// </summary>
        private IRuntimegroupBlFactory RuntimegroupBlFactory { get; set; }

        /// <summary>
        /// Gets the service to check for uncompiled blocks
        /// </summary>
        protected IBlocksFinder BlocksFinder { get; private set; }

        /// <summary>
        /// Gets the FailSafe Library service
        /// </summary>
        protected IFailsafeLibraryService FailsafeLibraryService { get; private set; }

        /// <summary>
        /// Gets the service for KnowHow protection
        /// </summary>
        protected IFailsafeKnowHowProtection FailsafeKnowHowProtection { get; private set; }

        /// <summary>
        /// Gets the block number of the default OB
        /// </summary>
        protected abstract int DefaultOBBlockNumber { get; }

        /// <summary>
        /// Creates a new runtimegroup from the given command arguments
        /// </summary>
        /// <param name="arguments">Command targets argument to extract arguments from</param>
        /// <returns>the new runtimegroup</returns>
        public abstract IFRuntimegroup CreateRuntimegroup(NameObjectCollection arguments);

        /// <summary>
        /// Sets the PreProcessingBlock of a Runtimegroup.
        /// </summary>
        /// <param name="runtimeGroup">Runtime group for which the PreProcessingBlock should be set</param>
        /// <param name="preProcessingBlock">the new preProcessingBlock</param>
        public abstract void ChangeRuntimegroupPreProcessingBlock(IFRuntimegroup runtimeGroup, ICodeBlockBase preProcessingBlock);

        /// <summary>
        /// Sets the PostProcessingBlock of a Runtimegroup.
        /// </summary>
        /// <param name="runtimeGroup">Runtime group for which the PostProcessingBlock should be set</param>
        /// <param name="postProcessingBlock">the new postProcessingBlock</param>
        public abstract void ChangeRuntimegroupPostProcessingBlock(IFRuntimegroup runtimeGroup, ICodeBlockBase postProcessingBlock);

        /// <summary>
        /// Gets the default OB for the given cpu
        /// </summary>
        /// <param name="cpu">the cpu for which the OB is used</param>
        /// <param name="obBlockNumber">the block number of the OB</param>
        /// <returns>the default OB</returns>
        protected abstract IOfflineBlockBase GetDefaultOB(IFCpu cpu, int obBlockNumber);

        /// <summary>
        /// Removes the Runtimegroup as a whole, all sub objects are removed correctly.
        /// </summary>
        /// <param name="runtimeGroup">Runtimegroup that should be removed, sub-objects are removed as well</param>
        /// <returns><c>true</c> if object removed successfully, false otherwise.</returns>
        public virtual bool RemoveRuntimegroup(IFRuntimegroup runtimeGroup)
        {
            // Removal goes entirely through the life cycle service, which takes care of the call
            // blocks, the communication block and the signature reset.
            return CoreLifeCycle.DeleteRuntimegroup(runtimeGroup);
        }

        /// <summary>
        /// Changes cyclic interrupt
        /// </summary>
        /// <param name="runtimeGroup">Runtime group for which the cyclic interrupt should be changed</param>
        /// <param name="cyclicInterrupt">new cyclic interrupt for the TIA unit group</param>
        /// <returns>true, if sucessful; otherwise false.</returns>
        public bool ChangeRuntimegroupCyclicInterrupt(IFRuntimegroup runtimeGroup, IOfflineBlockBase cyclicInterrupt)
        {
            return CoreLifeCycle.ChangeRuntimegroupCyclicInterrupt(runtimeGroup, cyclicInterrupt);
        }

        /// <summary>
        /// Change the subtype of the linked FOB used for the run time group. The method verifies that the new
        /// FOB is of safety type, is a local block.
        /// </summary>
        /// <param name="runtimeGroup">Run time group to be updated.</param>
        /// <param name="targetObSubType">The subtype of the new FOB. Must match the name of the safety OB subtyp</param>
        /// <returns><c>true</c> if the change was successfull, <c>false otherwise</c></returns>
        public virtual bool ChangeFobSubtype(IFRuntimegroup runtimeGroup, string targetObSubType)
        {
            // The base class never supports changing the subtype; derived classes that allow it
            // must override this.
            return false;
        }

        /// <summary>
        /// Change the safety Main of the TIA run grou
        /// </summary>
        /// <param name="runtimeGroup">Runtime group for which safety main has to be changed</param>
        /// <param name="safetyMain">new safetymain</param>
        /// <returns>true, if sucessfull; otherwise false.</returns>
        public bool ChangeRuntimegroupSafetyMain(IFRuntimegroup runtimeGroup, IFBlock safetyMain)
        {
            return CoreLifeCycle.ChangeRuntimegroupSafetyMain(runtimeGroup, safetyMain);
        }

        /// <summary>
        /// Change the safety Main IDB of the TIA run grou
        /// </summary>
        /// <param name="runtimeGroup">Runtime group for which safety main IDB has to be changed</param>
        /// <param name="safetyMainIdb">new safetymain IDB</param>
        /// <returns>true, if successful; otherwise false.</returns>
        public bool ChangeRuntimegroupSafetyMainIDB(IFRuntimegroup runtimeGroup, IFInstanceDataBlock safetyMainIdb)
        {
            return CoreLifeCycle.ChangeRuntimegroupSafetyMainIDB(runtimeGroup, safetyMainIdb);
        }

        /// <summary>
        /// Adds a new TIArunitGroup communication to a specific TIArunitGroup.
        /// </summary>
        /// <param name="runtimegroup">the TIArunitGroup to add the communication</param>
        /// <param name="communicationDb">the communication data block</param>
        /// <returns>the new communication. If something fails the result is invalid.</returns>
        public IFRuntimegroupCommunication AddRuntimegroupCommunication(IFRuntimegroup runtimegroup, IFSharedDataBlock communicationDb)
        {
            return CoreLifeCycle.AddRuntimegroupCommunication(runtimegroup, communicationDb);
        }

        /// <summary>
        /// Change the communication for a TIA run time group.
        /// </summary>
        /// <param name="communication">The communication of the run time group to be changed.</param>
        /// <param name="newCommunicationDb">The new communication global DB</param>
        /// <returns>true, if successful; otherwise false.</returns>
        public bool ChangeRuntimegroupCommunication(IFRuntimegroupCommunication communication, IFSharedDataBlock newCommunicationDb)
        {
            return CoreLifeCycle.ChangeRuntimegroupCommunication(communication, newCommunicationDb);
        }

        /// <summary>
        /// Removes an existing communication from the given run time group.
        /// </summary>
        /// <param name="communication">the communication object to be removed</param>
        /// <returns>true if the object was removed, false if the object was not valid</returns>
        public bool RemoveRuntimegroupCommunication(IFRuntimegroupCommunication communication)
        {
            return CoreLifeCycle.RemoveRuntimegroupCommunication(communication);
        }

        /// <summary>
        /// Method to create a default Runtimegroup for the given CPU. Currently, this will be a first generation Runtimegroup.
        /// </summary>
        /// <param name="cpu">the cpu on which the Runtimegroup should be created</param>
        public virtual void CreateDefaultRuntimegroup(IFCpu cpu)
        {
            // Kept virtual so a derived manager can create a different kind of default group while
            // the private helper stays fixed.
            CreateDefaultRuntimegroupInternal(cpu);
        }

        /// <summary>
        /// Create default Runtimepgroup for the given cpu
        /// </summary>
        /// <param name="cpu">the cpu for which the Runtimegroup should be created</param>
        private void CreateDefaultRuntimegroupInternal(IFCpu cpu)
        {
            // The first free function block number is searched from the lower bound of the main
            // safety FB range, and the search is limited to that one range.
            int mainSafetyFBNumber = cpu.FailsafeProgram.GetBlockNumbersFinder(BlockService).FindFree(BlockClass.FunctionBlock, cpu.FProgramSettings.BlockRanges.MainSafetyFB.LowerBound, new List<BlockRange>() { cpu.FProgramSettings.BlockRanges.MainSafetyFB });
            // The IDB number is picked the same way, but as a data block number within the main
            // safety IDB range, independently of the FB number.
            int mainSafetyIDBNumber = cpu.FailsafeProgram.GetBlockNumbersFinder(BlockService).FindFree(BlockClass.DataBlock, cpu.FProgramSettings.BlockRanges.MainSafetyIdb.LowerBound, new List<BlockRange>() { cpu.FProgramSettings.BlockRanges.MainSafetyIdb });
            // The default OB is fetched before the blocks are created; DefaultOBBlockNumber comes
            // from the derived class.
            var ob = GetDefaultOB(cpu, DefaultOBBlockNumber);
            // The creator's result is cast with "as", so a block that is not a function block
            // arrives here as null, and a null main safety is then used for the IDB.
            var mainSafety = GetDefaultMainSafety(cpu, BlockClass.FunctionBlock, mainSafetyFBNumber);
            // The IDB is created for the block just made, so this has to follow the main safety
            // creation.
            var mainSafetyIDB = GetDefaultMainSafetyIDB(cpu, mainSafety, mainSafetyIDBNumber);
            string runtimegroupName = DefaultBlocknameService.GetDefaultRuntimegroupName(cpu).ToString();
            // The result is ignored; a failed creation is not reported from this path.
            CoreLifeCycle.CreateRuntimegroup(cpu, runtimegroupName, ob, mainSafety, mainSafetyIDB);
        }

        /// <summary>
        /// Get the IFCodeBlock Object used as safety main for the run time group
        /// </summary>
        /// <param name="arguments">Command targets argument to extract arguments from</param>
        /// <returns>Main safety block (<see cref="IFCodeBlock"/>) or null.</returns>
        protected IFCodeBlock GetMainSafety(IFCpu cpu, NameObjectCollection arguments)
        {
            IFCodeBlock mainSafety;

            IBlock givenMainSafety = null;
            // An existing block passed as "IBlockMainSafety" takes precedence; otherwise the type,
            // name and number arguments are required.
            if (CommandArgumentValidation.AreArgumentsValid(arguments.AllKeys, "IBlockMainSafety"))
            {
                givenMainSafety = arguments["IBlockMainSafety"] as IBlock;
            }

            if (givenMainSafety == null)
            {
                // no given block, start with prober validation
                CommandArgumentValidation.ValidateArguments(arguments.AllKeys, "BlockTypeMainSafety", "NameMainSafety", "NumberMainSafety");

                // Direct casts: an argument value of the wrong type throws InvalidCastException
                // instead of returning null.
                BlockClass mainSafetyType = (BlockClass)(arguments["BlockTypeMainSafety"]);
                string mainSafetyName = (string)(arguments["NameMainSafety"]);
                int mainSafetyNumber = (int)(arguments["NumberMainSafety"]);

                mainSafety = CreateMainSafety(cpu, mainSafetyType, mainSafetyNumber, mainSafetyName);
            }
            else
            {
                // convert IBloc to IFCodeBlock                
                mainSafety = FailsafeObjectFactory.Create<IFCodeBlock>(givenMainSafety.CoreObject);
            }

            return mainSafety;
        }

        /// <summary>
        /// Get the IFInstanceDataBlock Object usage for mainSafety for the run time group
        /// </summary>
        /// <param name="mainSafety">mainSafety block the idb is used for</param>
        /// <param name="arguments">Command targets argument to extract arguments from</param>
        /// <returns>Main safety IDB block (<see cref="IFInstanceDataBlock"/>) or null.</returns>
        protected IFInstanceDataBlock GetMainSafetyIDB(IFCpu cpu, IFCodeBlock mainSafety, NameObjectCollection arguments)
        {
            IFInstanceDataBlock mainSafetyIDB = null;
            // An IDB is only needed for a function block; for any other block type the result
            // stays null and no arguments are read.
            if (mainSafety is IFFunctionBlock)
            {
                // Unlike the main safety key, "IBlockIDB" is indexed without first checking the
                // key; a missing key or a non-IBlock value both lead to creating a new IDB.
                IBlock givenMainSafetyIDB = arguments["IBlockIDB"] as IBlock;
                if (givenMainSafetyIDB == null)
                {
                    CommandArgumentValidation.ValidateArguments(arguments.AllKeys, "NameIDB", "NumberIDB");

                    string instanceDbName = (string)(arguments["NameIDB"]);
                    int sfn2Number = (int)(arguments["NumberIDB"]);

                    // The new IDB is bound to the main safety block passed in, so that block must
                    // already exist.
                    mainSafetyIDB = CreateMainSafetyIDB(cpu, mainSafety, sfn2Number, instanceDbName);
                }
                else 
                {
                    // convert IBloc to IFCodeBlock                
                    mainSafetyIDB = FailsafeObjectFactory.Create<IFInstanceDataBlock>(givenMainSafetyIDB.CoreObject);
                }
            }

            return mainSafetyIDB;
        }

        /// <summary>
        /// Calls the BlockCreator to create a default safety main block using the provided block number and type
        /// </summary>
        /// <param name="cpu">cpu to get the target for the created runtimegroup</param>
        /// <param name="blockType">block type of the main safety blokc that should be created</param>
        /// <param name="mainSafetyBlockNumber">TIA block number of the main safety block that should be created</param>
        /// <returns>New TIA code block with the given properties. New block is created in solution tree below CPU. </returns>
        protected IFFunctionBlock GetDefaultMainSafety(IFCpu cpu, BlockClass blockType, int mainSafetyBlockNumber)
        {
            return BlockCreator.CreateDefaultSafetyMain(cpu, mainSafetyBlockNumber, blockType) as IFFunctionBlock;            
        }

        /// <summary>
        /// Calls the BlockCreator to create a default IDB for the given main safety block and any passed number
        /// </summary>
        /// <param name="mainSafety">Main safety block for which the IDB should be created</param>
        /// <param name="mainSafetyIDBBlockNumber">Number to be used as IDB's number</param>
        /// <returns>New IDB block with the given properties. New block is created in solution tree below CPU. </returns>
        protected IFInstanceDataBlock GetDefaultMainSafetyIDB(IFCpu cpu, IFCodeBlock mainSafety, int mainSafetyIDBBlockNumber)
        {
            return BlockCreator.CreateDefaultSafetyMainIDB(cpu, mainSafetyIDBBlockNumber, mainSafety);
        }

        /// <summary>
        /// Creates a new safety main code block.
        /// </summary>
        /// <param name="mainsafetyType">The main safety block's type.</param>
        /// <param name="mainsafetyNumber">Main safety block's number.</param>
        /// <param name="mainsafetyName">Main safety's block name</param>
        /// <returns>Newly create <see cref="IFCodeBlock"/></returns>
        private IFCodeBlock CreateMainSafety(IFCpu cpu, BlockClass mainsafetyType, int mainsafetyNumber, string mainsafetyName)
        {
            string familyName = string.Empty;
            string authorName = string.Empty;
            string headerName = string.Empty;
            // Header, family and author are left empty and know-how protection is off for a newly
            // created main safety block.
            return BlockCreator.CreateMainSafetyCodeBlock(cpu.ProgamBlockFolder, mainsafetyType, mainsafetyNumber, mainsafetyName, headerName, familyName, authorName, false);
        }

        /// <summary>
        /// Create safety main instance data block.
        /// </summary>
        /// <param name="mainsafety">Safety main block for which the idb should be created</param>
        /// <param name="instanceNumber">the number to be used as block number for the idb</param>
        /// <param name="instanceDbName">the name of the instance db</param>
        /// <returns>Newly create <see cref="IFInstanceDataBlock"/></returns>
        private IFInstanceDataBlock CreateMainSafetyIDB(IFCpu cpu, IFBlock mainsafety, int instanceNumber, string instanceDbName)
        {
            string familyName = string.Empty;
            string authorName = string.Empty;
            string headerName = string.Empty;
            // The "as" cast gives null for a block that is not a function block; GetMainSafetyIDB
            // only calls this for function blocks.
            return BlockCreator.CreateIDB(cpu.ProgamBlockFolder, mainsafety as IFFunctionBlock, instanceNumber, instanceDbName, headerName, familyName, authorName);
        }
	}
}
