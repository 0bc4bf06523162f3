/*
 * Places corrections into a correction block: a read-only correction for a value yields a
 * calculation context, and a system call takes a DB block number and a DInt bit offset.
 */
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.GlobalData
{
    interface IGlobalCorrectionPlacement
    {
        ICalculationContext PlaceGlobalCorrectionForReadOnly(IInstructionBlock correctionBlock, IEvtalinbleValue underCalculationContext);
        void StartBlock(IInstructionBlock correctionBlock);
        void PlaceSystemCall(IInstructionBlock correctionBlock, int dbBlockNumber, int bitOffsetDInt);
    }
}
