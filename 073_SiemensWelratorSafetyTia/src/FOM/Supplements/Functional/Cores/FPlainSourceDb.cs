/*
 * Plain source data block paired with a coded system DB. It keeps a data block provider and a
 * functional type changer, both required to be non-null, exposes the provider's DataBlock, and can
 * be converted into an FPlainRtgComDB. FPlainRtgComDB derives from this class and converts back
 * the other way.
 */
using System;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Tia.FOM.Supplements.Functional.Additionals;

namespace Siemens.Welrator.Safety.Tia.FOM.Supplements.Functional.Cores
{
    internal class FPlainSourceDb : FPlainLogicBlock<IFCodedSystemDb>, IFPlainSourceDb
    {
        private readonly IFHasDataBlock m_HasDataBlock;
        private readonly IFunctionalTypeChanger m_FunctionalTypeChanger;

        public FPlainSourceDb(FunctionalBlockData functionalBlockData,
            IFHasDataBlock dataBlock,
            IFunctionalTypeChanger functionalTypeChanger,
            IPlainCodedLinkLogic plainCodedLinkLogic)
            : base(functionalBlockData, plainCodedLinkLogic)
        {
            if (functionalTypeChanger == null) throw new ArgumentNullException("functionalTypeChanger");
            if (dataBlock == null) throw new ArgumentNullException("dataBlock");
            m_FunctionalTypeChanger = functionalTypeChanger;
            m_HasDataBlock = dataBlock;
        }

        public IFPlainRtgComDB ChangeToFPlainRtgComDB()
        {
            // Passes this wrapper and its underlying block to the changer and returns the wrapper
            // the changer produces.
            return m_FunctionalTypeChanger.ChangeFPlainSourceDbToFPlainRtgComDB(this, BlockData.FBlock);
        }

        public IFDataBlock DataBlock
        {
            // Read through the provider on each access rather than stored here.
            get { return m_HasDataBlock.DataBlock; }
        }
    }
}
