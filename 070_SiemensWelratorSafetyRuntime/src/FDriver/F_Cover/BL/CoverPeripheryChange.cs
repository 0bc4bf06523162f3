/*
 * Adapts the shared periphery change logic to the cover driver with two overrides. One decides
 * whether a module's user-relevant function block and instance must be reloaded by checking that
 * the blocks exist and that their stored cover criteria still match the module's current criteria.
 * The other renames a module's shadow instance to a unique name, the only block it renames. All
 * other dependencies are passed unchanged to the base class.
 */
using System;
using Siemens.Welrator.Safety.Common.BlockGeneration;
using Siemens.Welrator.Safety.Interface.Feedback;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Supplements;
using Siemens.Welrator.Safety.Runtime.FDriver.Common.BL;
using Siemens.Welrator.Safety.Runtime.FDriver.F_Cover.Entities.Blocks;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER;
using Siemens.Welrator.HwConfiguration.FHwcn.Safety;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Interface.FDriver;
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.Runtime.FDriver.F_Cover.BL
{
    /// <summary>
    /// Changes the F-Blocks of the periphery with cover driver
    /// </summary>
    internal class CoverPeripheryChange : PeripheryBlocksChangeBase<ICoverModule, ICoverDriverBlocksModel>
    {

        /// <summary>
        /// Creates a new instance of CoverPeripheryChange
        /// </summary>
        public CoverPeripheryChange(ISupplementCachingFailsafeObjectFactory fomFactory, ICoverDriverBlocksModel driverBlocksModel, IFCpu fCpu,            
            ICompileFeedbackProvider compileFeedbackProvider, IPeripheryBlocksAdd blocksAdd, IPeripheryBlocksRemove blocksRemove, IHwcnInfo hwcnInfo, IBlockService blockService, IPeripheryBlockNameGenerator peripheryBlockNameGenerator, IBlocksFinder blocksFinder) : 
            base(fomFactory, driverBlocksModel, fCpu, compileFeedbackProvider, blocksAdd, blocksRemove, hwcnInfo, blockService, peripheryBlockNameGenerator, blocksFinder)
        {            
        }

        /// <summary>
        /// see documentation
        /// </summary>
        protected override bool NeedsReloadOfUserRelevantFbAndIdb(ICoverModule module)
        {
            if (module == null)
            {
                throw new ArgumentNullException("module");
            }

            // Both the user-relevant schema and instance must already exist. If either is missing,
            // the module needs a reload regardless of its criteria.
            var hasUserRelevantSchemaAndInstance = module.HasUserRelevantSchema && module.HasUserRelevantInstance;
            if (!hasUserRelevantSchemaAndInstance)
            {
                return true;
            }

            // Compares the criteria stored on the existing schema with those the module now
            // requires. Any difference by Equals forces a reload.
            var userRelevantCriteriaChanged = !module.UserRelevantSchema.CoverCriteria.Equals(module.UserRelevantCriteria);
            if (userRelevantCriteriaChanged)
            {
                return true;
            }
            
            // The shadow criteria are checked only when a shadow schema exists. A module without
            // one is judged on its user-relevant blocks alone.
            if (module.HasShadowSchema)
            {
                var ShadowCriteriaChanged = !module.ShadowSchema.CoverCriteria.Equals(module.ShadowCriteria);
                if (ShadowCriteriaChanged)
                {
                    return true;
                }
            }
            // For example, a module with both user-relevant blocks, equal user-relevant criteria
            // and no shadow schema ends here and is not reloaded.
            return false;
        }

        /// <summary>
        /// see documentation
        /// </summary>
        protected override void OnUpdateBlockName(ICoverModule module)
        {
            if (module == null)
            {
                throw new ArgumentNullException("module");
            }
            // A module without a shadow instance is left untouched. Only the shadow instance gets
            // a new name here.
            if (module.HasShadowInstance)
            {
                // The true argument is passed through unchanged to the base class's
                // FindUniqueBlockName.
                var newShadowInstanceName = FindUniqueBlockName(module, true);
                module.ShadowInstance.Block.SetEntityName(newShadowInstanceName);
            }
        }
    }
}
