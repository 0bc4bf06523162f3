using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Compiler.Plus.Generation.CompileTree;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;


namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.Blocks
{
    /// <summary>
    /// Deletes SFC split blocks that no runtime group refers to any longer.
    /// </summary>
    internal class FobSplitCleaner : IFobSplitCleaner
    {
        private readonly IFailsafeObjectFactory m_FailsafeObjectFactory;

        public FobSplitCleaner(IFailsafeObjectFactory failsafeObjectFactory)
        {
            if (failsafeObjectFactory == null)
            {
                throw new ArgumentNullException("failsafeObjectFactory");
            }

            m_FailsafeObjectFactory = failsafeObjectFactory;
        }

        /// <summary>
        /// Removes FOB splits, that are not associated with any runtimegroup. 
        /// The splits need to be deleted before the runtimegroups are sorted by execution order, because otherwise their (unassigned) numbers would interfere.
        /// </summary>
        /// <param name="fCpu">The CPU to search</param>
        /// <param name="fRuntimegroups">The sorted runtime group list</param>
        public void CleanNotAssociatedSplits(IFCpu fCpu, IEnumerable<IFRuntimegroup> fRuntimegroups)
        {
            // A set makes the membership test per split constant time.
            var associatedFobSplits = new HashSet<IFBlock>(fRuntimegroups.SelectMany(t => t.AssociatedFobSplits));

            // The query is lazy and runs only when Delete enumerates it; fRuntimegroups is read
            // eagerly before that.
            IEnumerable<IFBlock> splitsToDelete = GetAllFobSplits(fCpu).Where(t => !associatedFobSplits.Contains(t));
            m_FailsafeObjectFactory.Delete(splitsToDelete);
        }

        /// <summary>
        /// Gets all FOB splits in the cpu's program. 
        /// This also includes FOB splits that actually are conversion blocks from FDs.
        /// </summary>
        /// <param name="fCpu">Device containing the program</param>
        /// <returns>List of all FOB splits</returns>
        private IEnumerable<IFFunction> GetAllFobSplits(IFCpu fCpu)
        {
            // Selects blocks by the SFC split system group, so conversion blocks in that group are
            // included and can be deleted too.
            return fCpu.FailsafeProgram.GetAllFExtensionBlocks()    //See OIS-3014
                       .Where(t => t.Group == BlockGroup.SFC_SPLIT_SYSTEM)
                       .Select(sfob => sfob.GetFBlock<IFFunction>());
        }
    }
}
