/*
 * Classic concept's removal of periphery blocks, built on PeripheryBlocksRemoveBase. It permits
 * user-defined instance names and decides when a driver schema may be deleted: only when no module
 * other than the one being removed still refers to it.
 */
namespace Siemens.Welrator.Safety.Runtime.FDriver.ClassicDriver.BL
{
    using System;
    using System.Linq;

    using Siemens.Welrator.HwConfiguration.FHwcn.Safety;
    using Siemens.Welrator.PlcLanguages.BlockLogic;
    using Siemens.Welrator.Safety.Interface;
    using Siemens.Welrator.Safety.Interface.FDriver;
    using Siemens.Welrator.Safety.Interface.FOM;
    using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
    using Siemens.Welrator.Safety.Interface.FOM.Supplements;
    using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts;
    using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.Classic;
    using Siemens.Welrator.Safety.Interface.Feedback;
    using Siemens.Welrator.Safety.Runtime.FDriver.ClassicDriver.Entities.Blocks;
    using Siemens.Welrator.Safety.Runtime.FDriver.Common.BL;

    internal class ClassicPeripheryRemove : PeripheryBlocksRemoveBase<IClassicModule, IFClassicDriverBlocksModel>
    {
        protected override bool CanHaveUserDefinedIdbName
        {
            get { return true; }
        }

        public ClassicPeripheryRemove(ISupplementCachingFailsafeObjectFactory fomFactory, IFClassicDriverBlocksModel driverBlocksModel, IFCpu fCpu, ICompileFeedbackProvider compileFeedbackProvider,
                                      IHwcnInfo hwcnInfo, IBlockService blockService, IPeripheryBlockNameGenerator peripheryBlockNameGenerator)
            : base(fomFactory, driverBlocksModel, fCpu, compileFeedbackProvider, hwcnInfo, blockService, peripheryBlockNameGenerator)
        {
        }

        /// <summary>
        /// Modules are compared with periphery.Module by reference; for a schema shared by modules
        /// A and B, removing A counts B, giving 1, so the schema stays; once only A is listed the
        /// count is 0 and the schema may go. An empty Modules list also gives 0, so true.
        /// </summary>
        protected override bool SchemaCanBeDeleted(IClassicModule periphery, IDriverConceptSchema driverConceptSchema)
        {
            // Both arguments are checked before the count, so a null throws ArgumentNullException
            // instead of a NullReferenceException inside the lambda.
            if (periphery == null)
            {
                throw new ArgumentNullException("periphery");
            }
            if (driverConceptSchema == null)
            {
                throw new ArgumentNullException("driverConceptSchema");
            }
            
            return driverConceptSchema.Modules.Count(t => t != periphery.Module) == 0;
        }
    }
}
