/*
 * Data block wrapper that exposes the DataBlock of a required provider. It reads and writes
 * OverallSignature through the F_PROG_SIG variable of the block interface, checking that the
 * variable exists before each access.
 */
using System;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

namespace Siemens.Welrator.Safety.Tia.FOM.Supplements.Functional.Cores
{
    internal class FSystemInfoDb : FFrameLogicBlock, IFSystemInfoDb
    {
        private readonly IFHasDataBlock m_HasDataBlock;

        public FSystemInfoDb(FunctionalBlockData functionalBlockData, IFHasDataBlock dataBlock)
            : base(functionalBlockData)
        {
            if (dataBlock == null) throw new ArgumentNullException("dataBlock");
            m_HasDataBlock = dataBlock;
        }

        /// <summary>
        /// Name of the interface variable that holds the overall signature.
        /// </summary>
        private const string FProgSigName = "F_PROG_SIG";

        public UInt32 OverallSignature
        {
            get
            {
                // When the variable is missing, the getter returns 0, so a result of 0 cannot tell
                // a missing variable from a stored zero.
                if (FBlock.BlockInterface.HasVariable(FProgSigName))
                {
                    return FBlock.BlockInterface.GetVariableByName(FProgSigName).GetValue<UInt32>();
                }
                return 0;
            }
            set
            {
                // When the variable is missing, the setter does nothing; a later get then returns
                // 0, not the assigned value.
                if (FBlock.BlockInterface.HasVariable(FProgSigName))
                {
                    FBlock.BlockInterface.GetVariableByName(FProgSigName).SetValue(value);
                }
            }
        }

        public IFDataBlock DataBlock
        {
            get { return m_HasDataBlock.DataBlock; }
        }
    }
}
