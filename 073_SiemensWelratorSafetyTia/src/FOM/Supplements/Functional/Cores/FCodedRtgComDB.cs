/*
 * Adds a typed view to the coded system data block: through the coded-block interface, its plain
 * block is returned as IFPlainRtgComDB by casting the base plain block.
 */
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

namespace Siemens.Welrator.Safety.Tia.FOM.Supplements.Functional.Cores
{
    internal class FCodedRtgComDB : FCodedSystemDb, IFCodedRtgComDB
    {
        /// <summary>
        /// Passes all arguments to the base constructor; this class holds no state of its own.
        /// </summary>
        public FCodedRtgComDB(FunctionalBlockData functionalBlockData, IFHasDataBlock dataBlock, IPlainCodedLinkLogic plainCodedLinkLogic)
            : base(functionalBlockData, dataBlock, plainCodedLinkLogic) { }

        #region IFCodedBlock Interface

        /// <inheritdoc/>
        IFPlainRtgComDB IFCodedBlock<IFPlainRtgComDB>.PlainBlock => (IFPlainRtgComDB)base.PlainBlock;

        #endregion
    }
}
