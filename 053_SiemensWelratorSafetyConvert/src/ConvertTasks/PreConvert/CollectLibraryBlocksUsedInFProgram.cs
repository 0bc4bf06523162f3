/*
 * Records, for each failsafe CPU, the names of library-origin failsafe blocks used in the failsafe
 * program. It writes into a dictionary owned by the caller that outlives the task. Standard CPUs
 * are skipped.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Common.CoreDataModel.FStepDataModel;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Convert.Shared.Tasks;

namespace Siemens.Welrator.Safety.Convert.ConvertTasks.PreConvert
{
    internal class CollectLibraryBlocksUsedInFProgram : BaseConvertTask<PreConvertContext>
    {
        private readonly IDictionary<string, HashSet<string>> m_LibraryBlocksUsedInFProgram;

        public CollectLibraryBlocksUsedInFProgram(IDictionary<string, HashSet<string>> libraryBlocksUsedInFProgram)
        {
            m_LibraryBlocksUsedInFProgram = libraryBlocksUsedInFProgram;
        }

        public override void Run()
        {
            if (!Context.IsFCpu)
            {
                return;
            }

            var cpuName = Context.FCpu.Name;
            // An entry is created even when no block qualifies, so an empty set marks a visited
            // F-CPU. CPUs with the same name share one set.
            if (!m_LibraryBlocksUsedInFProgram.ContainsKey(cpuName))
            {
                m_LibraryBlocksUsedInFProgram.Add(cpuName, new HashSet<string>());
            }
            foreach (var libBlock in Context.FCpu.FailsafeProgram.GetAllFBlocks().Where(IsLibraryBlockUsedInFProgram))
            {
                m_LibraryBlocksUsedInFProgram[cpuName].Add(libBlock.BlockName);
            }
        }

        private bool IsLibraryBlockUsedInFProgram(IFBlock fBlock)
        {
            // HasBlockExtension is tested first, so the extension is never read on a block that
            // has none.
            return fBlock.HasBlockExtension && fBlock.FBlockExtension.Origin == BlockOrigin.Library && fBlock.UsedInFProgram;
        }
    }
}
