/*
 * Finds which F-modules of a CPU have their instance DB referenced from a runtime group's FOB
 * splits. The overrides are the hooks the base detector consults: only cover IDBs of the I/O block
 * group count, multi-instances never do, and the blocks searched are the user F-blocks the given
 * blocks call. DetectFModulesReferencedInFProgram joins the per-group results of
 * DetectFModulesReferencedInFob into one set.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using static Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemberUtilities;

namespace Siemens.Welrator.Safety.Compiler.Plus.FastCommissioningCheck.CheckTasks.ReferenceInconsistencyDetection
{
    internal class IoBlockReferenceUsageDetector : ReferenceUsageDetectorBase, IFioModuleReferenceDetector
    {
        protected override bool IsRelevantIdb(IFInstanceDataBlock fInstanceDataBlock, HashSet<string> relevantBlockNames)
        {
            // relevantBlockNames is not used here, so the choice rests only on the IDB's block
            // extension.
            return fInstanceDataBlock.FBlockExtension.IsCoverBlock && fInstanceDataBlock.FBlockExtension.Group == BlockGroup.IOBlock;
        }

        protected override bool IsRelevantMultiInstance(IFDataMember miDataMember, HashSet<string> relevantBlockNames)
        {
            return false;
        }

        protected override IEnumerable<IFBlock> GetFobReferencedUserBlocks(IEnumerable<IFBlock> blocksWhichShallReferenceInstance)
        {
            return blocksWhichShallReferenceInstance.SelectMany(b => b.UsedReferences(BlockReferenceType.Call).AllUserFBlocks);
        }
        
        public HashSet<IFModule> DetectFModulesReferencedInFProgram(IFCpu fCpu, HashSet<IFModule> fModulesOfFCpu)
        {
            return fCpu.FailsafeProgram.Runtimegroups.SelectMany(t => DetectFModulesReferencedInFob(t, fModulesOfFCpu)).ToHashSet();
        }

        public HashSet<IFModule> DetectFModulesReferencedInFob(IFRuntimegroup rtg, HashSet<IFModule> fModulesOfFCpu)
        {
            var ioCoverInstanceMap = new Dictionary<string, IFModule>();
            // The map is keyed by IDB name, so Dictionary.Add throws if two modules share an IDB
            // name.
            fModulesOfFCpu.ForEach(t => ioCoverInstanceMap.Add(t.Idb.Name, t));

            var ifInstanceDataBlocks = DetectIdbsOfGivenTypesWhichAreReferencedBySpecifiedBlocks(ioCoverInstanceMap.Keys.ToHashSet(), rtg.AssociatedFobSplits.ToHashSet())
                .ToHashSet().Where(t => !t.Name.StartsWith("SH_"));

            // Each remaining IDB name is mapped back to its module through the indexer, which
            // throws if the name has no entry.
            var existingModules = ifInstanceDataBlocks.Select(x => ioCoverInstanceMap[x.Name]);

            return existingModules.Distinct().ToHashSet();
        }
    }
}
