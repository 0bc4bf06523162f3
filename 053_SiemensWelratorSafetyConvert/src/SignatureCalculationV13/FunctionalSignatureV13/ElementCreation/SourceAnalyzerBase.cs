/*
 * Base for source analyzers that resolves block names against the IFCpu. It keeps the CPU, the
 * tree creators and two lazily built name lookups. The first is a dictionary of the failsafe
 * program's used F-blocks keyed by block name, and the second is a set of the names of all blocks
 * the CPU returns. GetExistingBlockByName checks the dictionary first and the set second, and
 * throws FunctionalSignatureException when neither knows the name. The lists of implicitly called
 * library and KHP blocks are created empty on first access so derived classes can fill them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.ElementCreation.CommonAnalyzer;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.ElementCreation
{
    internal class SourceAnalyzerBase : Siemens.Welrator.Safety.Interface.DisposableObjectBase
    {
        protected readonly IFCpu m_FCpu;
        private const string DataBlockNotFoundMsg = "The used datablock '{0}' could not be found in the list of used blocks of the f-program";
        protected const string ProgramTreeIsInconsistent = "The created FProgramtree is not in a consistent state";

        private IDictionary<string, IFBlock> m_UsedFBlocks;
        private HashSet<string> m_BlocknamesDeep;
        private IList<IFBlock> m_ImplicitlyCalledLibBlocks;
        private IList<IFBlock> m_ImplicitlyCalledKHPBlocks;

        /// <summary>
        /// Created on first read, so derived classes can add to it without a null check; later
        /// reads return the same list.
        /// </summary>
        protected IList<IFBlock> ImplicitlyCalledLibBlocks => m_ImplicitlyCalledLibBlocks ?? (m_ImplicitlyCalledLibBlocks = new List<IFBlock>());
        protected IList<IFBlock> ImplicitlyCalledKHPBlocks => m_ImplicitlyCalledKHPBlocks ?? (m_ImplicitlyCalledKHPBlocks = new List<IFBlock>());
        protected IFETreeCreator TreeCreator { get; }
        protected readonly ISystemCodeStructureTreeCreator m_SystemCodeStructureTreeCreator;

        private IDictionary<string, IFBlock> UsedFBlocks
        {
            get
            {
                // Built once on first access and cached, so later changes to UsedFBlocks are not
                // seen. ToDictionary throws ArgumentException if two used blocks share a block
                // name.
                return m_UsedFBlocks ?? (m_UsedFBlocks = m_FCpu
                    .FailsafeProgram
                    .UsedFBlocks
                    .ToDictionary(t => t.BlockName));
            }
        }

        private HashSet<string> BlocknamesDeep
        {
            get
            {
                // Names of every block GetAllBlocks returns, cached on first access. Duplicate
                // names collapse into one entry.
                return m_BlocknamesDeep ?? (m_BlocknamesDeep = new HashSet<string>(
                    m_FCpu.GetAllBlocks().Select(t => t.BlockName)));
            }
        }

        protected SourceAnalyzerBase(IFETreeCreator treeCreator, IFCpu fCpu, ISystemCodeStructureTreeCreator systemCodeStructureTreeCreator)
        {
            if (treeCreator == null)
            {
                throw new ArgumentNullException(nameof(treeCreator));
            }
            if (fCpu == null)
            {
                throw new ArgumentNullException(nameof(fCpu));
            }
            if (systemCodeStructureTreeCreator == null)
            {
                throw new ArgumentNullException(nameof(systemCodeStructureTreeCreator));
            }
            m_FCpu = fCpu;
            TreeCreator = treeCreator;
            m_SystemCodeStructureTreeCreator = systemCodeStructureTreeCreator;
        }

        /// <summary>
        /// Liefert sofern vorhanden einen IFBlock zurück. Ansonsten wird eine ex geworfen
        /// </summary>
        /// <param name="dataBlockName"></param>
        /// <returns></returns>
        protected IFBlock GetExistingBlockByName(string dataBlockName)
        {
            IFBlock fblock;
            // The set is checked only when the name is not a used F-block. A name known only to
            // the full block list raises no exception, but fblock stays null and the method
            // returns null. Callers must expect that case.
            if (!UsedFBlocks.TryGetValue(dataBlockName, out fblock) && 
                !BlocknamesDeep.Contains(dataBlockName))
            {
                throw new FunctionalSignatureException(string.Format(DataBlockNotFoundMsg, dataBlockName));
            }
            return fblock;
        }
    }
}
