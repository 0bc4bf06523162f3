/*
 * Coded system data block that adds DataBlock to the base coded logic block. It takes the data
 * block from the IFHasDataBlock passed at construction, and a null holder is rejected with
 * ArgumentNullException.
 */
using System;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

namespace Siemens.Welrator.Safety.Tia.FOM.Supplements.Functional.Cores
{
    internal class FCodedSystemDb : FCodedLogicBlock<IFPlainSourceDb>, IFCodedSystemDb
    {
        readonly IFHasDataBlock m_HasDataBlock;
        
        public FCodedSystemDb(FunctionalBlockData functionalBlockData, IFHasDataBlock dataBlock, IPlainCodedLinkLogic plainCodedLinkLogic)
            : base(functionalBlockData, plainCodedLinkLogic)
        {
            if (dataBlock == null) throw new ArgumentNullException("dataBlock");
            m_HasDataBlock = dataBlock;
        }

        #region IFCodedSystemDb members

        /// <summary>
        /// Read from the holder on every access, not captured in the constructor, so a data block
        /// the holder swaps in shows at once.
        /// </summary>
        public IFDataBlock DataBlock { get { return m_HasDataBlock.DataBlock; } }
        #endregion
    }
}
