using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Components;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.LibAccess
{
    /// <summary>
    /// The mode of a global db driver access over the V13 ident data accesses (the core's base does the same over its own).
    /// </summary>
    internal abstract class GlobalDriverAccessModeCalculatorBase : IGlobalDriverAccessModeCalculator
    {
        public abstract uint GetCrcSeedSupportedValue(IGlobalDbMemberIdentDataAccess identDataAccess);

        protected ICoverModule GetCoverModule(IGlobalDbMemberIdentDataAccess identDataAccess)
        {
            return GetCoverInstance(identDataAccess).Module;
        }

        protected IDriverCoverInstance GetCoverInstance(IGlobalDbMemberIdentDataAccess identDataAccess)
        {
            return GetBlock(identDataAccess).GetFBlockExtension<IDriverInstance>().GetDriverConceptInstance<IDriverCoverInstance>();
        }

        /// <summary>
        /// Only standard black boxes of the F_Cover group are relevant.
        /// </summary>
        public bool IsRelevantAccess(IGlobalDbMemberIdentDataAccess identDataAccess)
        {
            var blockExtension = GetBlock(identDataAccess).FBlockExtension;
            return blockExtension.Role == BlockMainRole.Black && blockExtension.Origin == BlockOrigin.Standard && blockExtension.Group == BlockGroup.F_Cover;
        }

        private IFDataBlock GetBlock(IGlobalDbMemberIdentDataAccess identDataAccess)
        {
            return identDataAccess.GetBlock() as IFDataBlock;
        }
    }
}
