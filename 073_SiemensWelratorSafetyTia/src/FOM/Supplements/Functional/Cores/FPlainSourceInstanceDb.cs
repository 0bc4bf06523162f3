/*
 * Plain source instance DB paired with a coded system instance DB. Beyond the base logic block
 * behaviour, it only exposes the DataBlock of the required provider passed to the constructor,
 * which is read on each access.
 */
using System;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

namespace Siemens.Welrator.Safety.Tia.FOM.Supplements.Functional.Cores
{
    internal class FPlainSourceInstanceDb : FPlainLogicBlock<IFCodedSystemInstanceDb>, IFPlainSourceInstanceDb
    {
        private readonly IFHasDataBlock m_HasDataBlock;

        public FPlainSourceInstanceDb(FunctionalBlockData functionalBlockData,
            IFHasDataBlock dataBlock,
            IPlainCodedLinkLogic plainCodedLinkLogic)
            : base(functionalBlockData, plainCodedLinkLogic)
        {
            if (dataBlock == null) throw new ArgumentNullException("dataBlock");
            m_HasDataBlock = dataBlock;
        }

        public IFDataBlock DataBlock
        {
            get { return m_HasDataBlock.DataBlock; }
        }
    }
}
