/*
 * Coded system instance data block that adds DataBlock to the base coded logic block. It reads the
 * data block from the IFHasDataBlock given at construction, and a null holder is rejected with
 * ArgumentNullException.
 */
using System;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

namespace Siemens.Welrator.Safety.Tia.FOM.Supplements.Functional.Cores
{
    internal class FCodedSystemInstanceDb : FCodedLogicBlock<IFPlainSourceInstanceDb>, IFCodedSystemInstanceDb
    {
        readonly IFHasDataBlock m_HasDataBlock;
        
        public FCodedSystemInstanceDb(FunctionalBlockData functionalBlockData, IFHasDataBlock dataBlock, IPlainCodedLinkLogic plainCodedLinkLogic)
            : base(functionalBlockData, plainCodedLinkLogic)
        {
            if (dataBlock == null) throw new ArgumentNullException("dataBlock");
            m_HasDataBlock = dataBlock;
        }

        #region IFCodedSystemInstanceDb members

        /// <summary>
        /// Asked of the holder on each access rather than stored here, so it always reflects the
        /// holder's current data block.
        /// </summary>
        public IFDataBlock DataBlock { get { return m_HasDataBlock.DataBlock; } }
        #endregion
    }
}
