using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.LibAccess
{
    /// <summary>
    /// This class provides the calculation part for calculating of the mode of a  global db driver access.
    /// </summary>
    internal abstract class GlobalDriverAccessModeCalculatorBase : IGlobalDriverAccessModeCalculator
    {
        /// <inheritdoc />
        public abstract uint GetCrcSeedSupportedValue(IGlobalDbMemberIdentDataAccess identDataAccess);

        /// <summary>
        /// Gets the cover module the black box belongs to.
        /// </summary>
        /// <value>
        /// The cover module the black box belongs to.
        /// </value>
        protected ICoverModule GetCoverModule(IGlobalDbMemberIdentDataAccess identDataAccess)
        {
            // Throws NullReferenceException when the block has no F_Cover driver instance; callers
            // check IsRelevantAccess first.
            return GetCoverInstance(identDataAccess).Module;
        }

        /// <summary>
        /// Gets the cover instance the black box belongs to.
        /// </summary>
        /// <value>
        /// The cover instance the black box belongs to.
        /// </value>
        protected IDriverCoverInstance GetCoverInstance(IGlobalDbMemberIdentDataAccess identDataAccess)
        {
            // The block must be an IFDataBlock carrying an IDriverInstance extension, otherwise
            // this dereferences null.
            return GetBlock(identDataAccess).GetFBlockExtension<IDriverInstance>().GetDriverConceptInstance<IDriverCoverInstance>();
        }

        /// <summary>
        /// Checks if the a black box has the appropriate role for the calculator.
        /// </summary>
        /// <param name="identDataAccess">The ident data access.</param>
        public bool IsRelevantAccess(IGlobalDbMemberIdentDataAccess identDataAccess)
        {
            // Used as the guard before any cover lookup: only standard black boxes of the F_Cover
            // group qualify.
            var blockExtension = GetBlockExtension(identDataAccess);
            // All three conditions must hold; a block matching only role and group is still not
            // relevant.
            return blockExtension.Role == BlockMainRole.Black && blockExtension.Origin == BlockOrigin.Standard && blockExtension.Group == BlockGroup.F_Cover;
        }

        /// <summary>
        /// Gets the block extension of a db access.
        /// </summary>
        /// <param name="identDataAccess">The ident data access.</param>
        private IFBlockExtension GetBlockExtension(IGlobalDbMemberIdentDataAccess identDataAccess)
        {
            return GetBlock(identDataAccess).FBlockExtension;
        }

        private IFDataBlock GetBlock(IGlobalDbMemberIdentDataAccess identDataAccess)
        {
            // Returns null for blocks that are not IFDataBlock, so the callers above would then
            // fail on the dereference.
            return identDataAccess.GetBlock() as IFDataBlock;
        }
    }
}
