/*
 * Plain source logic block paired with a coded system block. It forwards KhpStoreConsistent and
 * LocalDataByteSize to the underlying block and derives whether a user know how protected block
 * was stored consistently.
 */
using System;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

namespace Siemens.Welrator.Safety.Tia.FOM.Supplements.Functional.Cores
{
    internal class FPlainSourceBlock : FPlainLogicBlock<IFCodedSystemBlock>, IFPlainSourceBlock
    {
        public FPlainSourceBlock(FunctionalBlockData functionalBlockData,
            IPlainCodedLinkLogic plainCodedLinkLogic)
            : base(functionalBlockData, plainCodedLinkLogic)
        {
        }

        public bool KhpStoreConsistent { get { return FBlock.KhpStoreConsistent; } set { FBlock.KhpStoreConsistent = value; } }

        public bool IsUserKnowProtectedStoredConsistent
        {
            get
            {
                // Only meaningful for user know how protected blocks; asking on any other block
                // throws InvalidOperationException.
                if (!IsPlainCodeBlockUserKnowHowProtected)
                    throw new System.InvalidOperationException("This block is not user know how protected!");

                // True only when the stored flag is set, a coded block exists, its
                // KhpCompileTimeOfPlain equals this block's compile time, and that time is not
                // default(DateTime). Short-circuiting checks HasCodedBlock before CodedBlock is
                // read. The default check stops two unset timestamps from counting as a match.
                return
                    KhpStoreConsistent &&
                    HasCodedBlock &&
                    CodedBlock.KhpCompileTimeOfPlain == FBlock.TimeStamps.CompileTime &&
                    FBlock.TimeStamps.CompileTime != default(DateTime);
            }
        }

        public uint LocalDataByteSize { get { return FBlock.LocalDataByteSize; } set { FBlock.LocalDataByteSize = value; } }
    }
}
