/*
 * Gives the classic concept's rule for when a changed module must have its user-relevant driver FB
 * and instance DB loaded again. All other change handling comes from PeripheryBlocksChangeBase,
 * which receives the add, remove, naming and finder services.
 */
namespace Siemens.Welrator.Safety.Runtime.FDriver.ClassicDriver.BL
{
    using System;

    using Siemens.Welrator.HwConfiguration.FHwcn.Safety;
    using Siemens.Welrator.PlcLanguages.BlockLogic;
    using Siemens.Welrator.Safety.Interface;
    using Siemens.Welrator.Safety.Interface.FDriver;
    using Siemens.Welrator.Safety.Interface.FOM;
    using Siemens.Welrator.Safety.Interface.FOM.Supplements;
    using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.Classic;
    using Siemens.Welrator.Safety.Interface.Feedback;
    using Siemens.Welrator.Safety.Runtime.FDriver.ClassicDriver.Entities.Blocks;
    using Siemens.Welrator.Safety.Runtime.FDriver.Common.BL;

    internal class ClassicPeripheryChange : PeripheryBlocksChangeBase<IClassicModule, IFClassicDriverBlocksModel>
    {
        public ClassicPeripheryChange(ISupplementCachingFailsafeObjectFactory fomFactory, IFClassicDriverBlocksModel driverBlocksModel, IFCpu fCpu, ICompileFeedbackProvider compileFeedbackProvider, IPeripheryBlocksAdd blocksAdd, IPeripheryBlocksRemove blocksRemove, IHwcnInfo hwcnInfo, IBlockService blockService, IPeripheryBlockNameGenerator peripheryBlockNameGenerator, IBlocksFinder blocksFinder)
            : base(fomFactory, driverBlocksModel, fCpu, compileFeedbackProvider, blocksAdd, blocksRemove, hwcnInfo, blockService, peripheryBlockNameGenerator, blocksFinder)
        {
        }

        /// <summary>
        /// A reload is needed as soon as either block is missing: a module lacking a schema or an
        /// instance yields true, and only a module holding both yields false.
        /// </summary>
        protected override bool NeedsReloadOfUserRelevantFbAndIdb(IClassicModule module)
        {
            // Null is rejected with ArgumentNullException rather than being treated as needing a
            // reload.
            if (module == null)
            {
                throw new ArgumentNullException("module");
            }

            return !module.HasUserRelevantSchema || !module.HasUserRelevantInstance;
        }
    }
}
