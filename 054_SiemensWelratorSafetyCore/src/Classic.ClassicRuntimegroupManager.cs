/*
 * Turns a command's named arguments into a classic failsafe runtime group. CreateRuntimegroup
 * reads the target CPU and name, then obtains the calling OB in one of two ways: it wraps a block
 * passed in the arguments, or it creates a standard OB from the given type, number and name. It
 * then fetches the main safety block, plus an instance DB only when that block is a function
 * block, and hands all of it to the core life cycle. The classic variant refuses pre- and
 * post-processing blocks and supplies its own default OB number and default OB creation.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.Basics;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Core.CommandTarget.Validation;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FailsafeLibrary;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Common;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Welrator.Safety.Interface.KnowHowProtection;

namespace Siemens.Welrator.Safety.Core
{
    internal class ClassicRuntimegroupManager:BaseRuntimegroupManager
    {
        /// <summary>
        /// The same object as the base's blockCreator, kept here under the classic interface for
        /// standard-OB and default-OB creation.
        /// </summary>
        private readonly IClassicRuntimeGroupBlockCreator m_ClassicBlockCreator;
      
        public ClassicRuntimegroupManager(IRuntimegroupCoreLifeCycle coreLifeCycle,
            IClassicRuntimeGroupBlockCreator blockCreator,
            IFailsafeObjectFactory failsafeObjectFactory,
            IBlockService blockService,
            IDefaultBlocknameService defaultBlocknameService,
            IRuntimegroupBlFactory runtimegroupBlFactory,
            IFailsafeLibraryService failsafeLibraryService,
            IFailsafeKnowHowProtection failsafeKnowHowProtection,
                IBlocksFinder blocksFinder):
            base(coreLifeCycle, blockCreator, failsafeObjectFactory, blockService,
                defaultBlocknameService, runtimegroupBlFactory, failsafeLibraryService, failsafeKnowHowProtection, blocksFinder)
        {
            m_ClassicBlockCreator = blockCreator;
        }


        public override void ChangeRuntimegroupPreProcessingBlock(IFRuntimegroup runtimeGroup,
            ICodeBlockBase preProcessingBlock)
        {
            // Classic runtime groups have no preprocessing block, so any attempt to set one
            // throws.
            throw new NotSupportedException("Preprocessor not allowed in Classic");
        }

        public override void ChangeRuntimegroupPostProcessingBlock(IFRuntimegroup runtimeGroup,
            ICodeBlockBase postProcessingBlock)
        {
            throw new NotSupportedException("Postprocessor not allowed in Classic");
        }

        /// <summary>
        /// OB number used when a default OB is requested.
        /// </summary>
        protected override int DefaultOBBlockNumber { get {return 35; } }

        private IOfflineBlockBase GetOrCreateOB(IFCpu cpu, NameObjectCollection arguments)
        {
            // All four interrupt keys are passed to validation before either branch reads them,
            // even though only one branch uses them.
            CommandArgumentValidation.ValidateArguments(arguments.AllKeys,
                "IBlockInterrupt", "BlockTypeInterrupt", "NameInterrupt", "NumberInterrupt");

            IOfflineBlockBase obBlock;

            // get ob
            IBlock block = arguments["IBlockInterrupt"] as IBlock;

            // Without an IBlock, a new OB is created. The unboxing casts below throw if the type
            // or number entries are null or hold a different type.
            if (block == null)
            {
                BlockClass interruptType = (BlockClass)arguments["BlockTypeInterrupt"];
                string interruptName = arguments["NameInterrupt"] as string;
                int interruptNumber = (int)arguments["NumberInterrupt"];

                obBlock = CreateClassicOB(cpu, interruptType, interruptNumber, interruptName);

            }
            else
            {

                // An existing block from the arguments is wrapped as the OB, and its type and
                // number entries are not read.
                obBlock = FailsafeObjectFactory.Create<IOfflineBlockBase>(block.CoreObject);
            }

            return obBlock;
        }


        protected override IOfflineBlockBase GetDefaultOB(IFCpu cpu, int obBlockNumber)
        {
            return  m_ClassicBlockCreator.CreateDefaultFailsafeOB(cpu, obBlockNumber);
        }
        
       
        /// <summary>
        /// Creates a new failsafe runtime group. 
        /// Additional values can be retrieved from the arguments object.
        /// </summary>
        /// <param name="arguments">
        /// The arguments.
        /// </param>
        /// <returns>
        /// Returns the new failsafe runtime group object.
        /// </returns>
        public override IFRuntimegroup CreateRuntimegroup(NameObjectCollection arguments)
        {
            // The CPU and name keys are validated here; the OB keys are validated inside
            // GetOrCreateOB.
            if (arguments == null) throw new ArgumentNullException("arguments");

            CommandArgumentValidation.ValidateArguments(arguments.AllKeys, "ControllerTarget", "RuntimegroupName");

            ICoreObject cpuModel = arguments["ControllerTarget"] as ICoreObject;
            string runtimegroupName = arguments["RuntimegroupName"] as string;

            IFCpu cpu = FailsafeObjectFactory.Create<IFCpu>(cpuModel);

            IOfflineBlockBase obBlock = GetOrCreateOB(cpu, arguments);

            IFCodeBlock mainSafetyBlock = GetMainSafety(cpu, arguments);
            IFInstanceDataBlock mainSafetyIDB = null;

            // Only a function block gets an instance DB; any other main block leaves mainSafetyIDB
            // null.
            if (mainSafetyBlock is IFFunctionBlock)
            {
                mainSafetyIDB = GetMainSafetyIDB(cpu, mainSafetyBlock, arguments);
            }

            // The core life cycle both creates the group and writes the main safety call into
            // obBlock.
            return CoreLifeCycle.CreateRuntimegroup(cpu, runtimegroupName, obBlock, mainSafetyBlock, mainSafetyIDB);
        }
        
        private IStandardBlock CreateClassicOB(IFCpu cpu, BlockClass interruptType, int interruptNumber, string interruptName)
        {
            // Version, author and comment are left empty for the new OB.
            string version = string.Empty;
            string author = string.Empty;
            string comment = string.Empty;

            // The result is cast with as, so a created block that is not an IStandardBlock comes
            // back as null.
            return m_ClassicBlockCreator.CreateStandardOb(
                cpu.ProgamBlockFolder,
                interruptType,
                interruptNumber,
                interruptName,
                comment,
                author,
                version) as IStandardBlock;
        }
    }
}
