/*
 * Detects modules on a CPU whose cover criteria clash between XP123 and non-XP123 cover modules.
 * Check sorts every cover criterion of every module in fCpu.FModules into one of two maps, chosen
 * by the cover module's IsXp123Module flag. Each criterion maps to the module type name, and the
 * two key sets are then intersected. If a criterion appears in both maps, one Settings error
 * naming a module type from each side is sent and Error is returned. Otherwise the result is OK.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainServices;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Feedback;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER;
using Siemens.Welrator.Safety.Interface.Services;

namespace Siemens.Welrator.Safety.Compiler.Plus.PreCompile.PreCompileConditionChecks
{
    internal class CheckFModuleCollision : PreCompileConditionCheckBase
    {
        public CheckFModuleCollision(ICompileFeedback compileFeedback) : base(compileFeedback)
        {
        }

        public override CompileReturnValue Check(IFCpu fCpu)
        {
            CompileReturnValue checkResult = CompileReturnValue.OK;

            (Dictionary<ICoverCriteria, string> xp123CoverCriteriaToModuleTypeName,
                Dictionary<ICoverCriteria, string> nonXp123CoverCriteriaToModuleTypeName) =
                    GetCoverCriteriasMappingByModuleType(fCpu.FModules);

            IEnumerable<ICoverCriteria> fModuleCollisions = GetFModuleCollisions(
                xp123CoverCriteriaToModuleTypeName.Keys,
                nonXp123CoverCriteriaToModuleTypeName.Keys);

            // Only the first collision is reported even when several exist; Intersect is lazy, so
            // Any and First each run it again from the start.
            if (fModuleCollisions.Any())
            {
                ICoverCriteria firstOfAnyCollision = fModuleCollisions.First();
                // Both lookups succeed, because a colliding criterion is a key in both maps by
                // definition.
                IFeedbackEntry feedbackEntry = FeedbackEntryFactory.CreateFeedbackEntry(
                    FeedbackEntryFactory.CreateCpuSection(FeedbackType.Settings, fCpu),
                    MessageClass.Error,
                    FeedbackMessage.NotSupportedMixedFModuleCollision,
                    fCpu,
                    xp123CoverCriteriaToModuleTypeName[firstOfAnyCollision],
                    nonXp123CoverCriteriaToModuleTypeName[firstOfAnyCollision]);

                CompileFeedback.Send(feedbackEntry);

                checkResult = CompileReturnValue.Error;
            }

            return checkResult;
        }

        /// <summary>
        /// When several modules on the same side share a criterion, the indexer overwrites the
        /// entry, so the map keeps the type name of the last such module. Example: modules A then B
        /// on the XP123 side both list criterion c; c maps to B.
        /// </summary>
        private (Dictionary<ICoverCriteria, string>, Dictionary<ICoverCriteria, string>)
            GetCoverCriteriasMappingByModuleType(IEnumerable<IFModule> fModules)
        {
            var xp123CoverCriteriaToModuleTypeName =
                new Dictionary<ICoverCriteria, string>();
            var nonXp123CoverCriteriaToModuleTypeName =
                new Dictionary<ICoverCriteria, string>();

            foreach (IFModule fModule in fModules)
            {
                ICoverModule coverModule = fModule
                    .GetDriverConceptModule<ICoverModule>();

                foreach (ICoverCriteria coverCriteria in coverModule.CoverCriterias)
                {
                    if (coverModule.IsXp123Module)
                    {
                        xp123CoverCriteriaToModuleTypeName[coverCriteria] =
                            fModule.ModuleTypeName;
                    }
                    else
                    {
                        nonXp123CoverCriteriaToModuleTypeName[coverCriteria] =
                            fModule.ModuleTypeName;
                    }
                }
            }

            return (xp123CoverCriteriaToModuleTypeName,
                nonXp123CoverCriteriaToModuleTypeName);
        }

        private IEnumerable<ICoverCriteria> GetFModuleCollisions(
            IEnumerable<ICoverCriteria> xp123CoverCriterias,
            IEnumerable<ICoverCriteria> nonXp123CoverCriterias)
        {
            // Intersect uses the default equality of ICoverCriteria and returns each shared
            // criterion once, in the order of the XP123 keys.
            return xp123CoverCriterias.Intersect(nonXp123CoverCriterias);
        }
    }
}
