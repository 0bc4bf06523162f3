/*
 * Creates the blocks a runtime group needs by passing every request to the failsafe block manager
 * given to the constructor, so one object serves both creator interfaces. The default safety main,
 * its IDB and the default OB are forwarded unchanged. The other calls choose the programming
 * language and the know-how flag themselves, and for main safety code blocks and IDBs they cast
 * the manager's result to the failsafe type the interface returns.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Interface.Compiler.Classic;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Core
{
    internal class ClassicRuntimeGroupBlockCreator : IClassicRuntimeGroupBlockCreator, IRuntimeGroupBlockCreator
    {
        /// <summary>
        /// Stored as given; every method here forwards to this manager.
        /// </summary>
        private readonly IFailsafeBlockManager m_FailsafeBlockManager;
        public ClassicRuntimeGroupBlockCreator(IFailsafeBlockManager failsafeBlockManager)
        {
            m_FailsafeBlockManager = failsafeBlockManager;
        }

        public IFCodeBlock CreateDefaultSafetyMain(IFCpu cpu, int mainSafetyBlockNumber, BlockClass blockType)
        {
            return m_FailsafeBlockManager.CreateDefaultSafetyMain(cpu, mainSafetyBlockNumber, blockType);
        }

        public IFInstanceDataBlock CreateDefaultSafetyMainIDB(IFCpu cpu, int mainSafetyIDBBlockNumber, IFCodeBlock mainSafety)
        {
            return m_FailsafeBlockManager.CreateDefaultSafetyMainIDB(cpu, mainSafetyIDBBlockNumber, mainSafety);
        }

        public IOfflineBlockBase CreateDefaultFailsafeOB(IFCpu cpu, int obBlockNumber)
        {
            return m_FailsafeBlockManager.CreateDefaultFailsafeOB(cpu, obBlockNumber);
        }

        public IFCodeBlock CreateMainSafetyCodeBlock(IProgramFolder progamBlockFolder, BlockClass interruptType, int interruptNumber, string interruptName, string headerName, string familyName, string author, bool knowHow)
        {
            // Main safety blocks are always created in BRIVOBEX; the result is cast directly, so a
            // non-code block would throw InvalidCastException.
            return (IFCodeBlock)m_FailsafeBlockManager.CreateCodeBlock(progamBlockFolder, interruptType, interruptNumber, ProgrammingLanguage.BRIVOBEX, interruptName, headerName, familyName, author, knowHow); 
        }

        public IFInstanceDataBlock CreateIDB(IProgramFolder progamBlockFolder, IFFunctionBlock fFunctionBlock, int instanceNumber, string instanceDbName, string headerName, string familyName, string author)
        {
            // The direct cast throws InvalidCastException if the manager returns a block that is
            // not an instance data block.
            return (IFInstanceDataBlock)m_FailsafeBlockManager.CreateIDB(progamBlockFolder, fFunctionBlock, instanceNumber, instanceDbName, headerName, familyName, author);
        }

        public IOfflineBlockBase CreateStandardOb(IProgramFolder progamBlockFolder, BlockClass interruptType, int interruptNumber, string interruptName, string headerName, string familyName, string author)
        {
            // Standard OBs are always created in KOP with know-how protection off, whatever else
            // the caller passes.
            return m_FailsafeBlockManager.CreateCodeBlock(progamBlockFolder, interruptType, interruptNumber, ProgrammingLanguage.KOP, interruptName, headerName, familyName, author, false);
        }
    }
}
