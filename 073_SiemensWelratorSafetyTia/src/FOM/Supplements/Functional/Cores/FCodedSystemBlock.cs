/*
 * Coded system block paired with a plain source block; it adds only a compile-time property to the
 * base coded logic block.
 */
using System;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

namespace Siemens.Welrator.Safety.Tia.FOM.Supplements.Functional.Cores
{
    internal class FCodedSystemBlock : FCodedLogicBlock<IFPlainSourceBlock>, IFCodedSystemBlock
    {
        public FCodedSystemBlock(FunctionalBlockData functionalBlockData, IPlainCodedLinkLogic plainCodedLinkLogic)
            : base(functionalBlockData, plainCodedLinkLogic)
        {
        }

        #region IFCodedSystemBlock
        /// <summary>
        /// Kept on the underlying FBlock rather than in this object, so each read and write goes
        /// straight through to it.
        /// </summary>
        public DateTime KhpCompileTimeOfPlain { get { return FBlock.KhpCompileTimeOfPlain; } set { FBlock.KhpCompileTimeOfPlain = value; } }
        #endregion
    }
}
