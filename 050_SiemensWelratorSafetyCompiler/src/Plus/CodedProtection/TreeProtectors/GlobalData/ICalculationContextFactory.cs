/*
 * Creates the calculation contexts used by the global data protectors. A plain context carries a
 * BSignature value, a debug name, an optional direction and an optional parent, and both optional
 * arguments default to none. The other methods build derived contexts from existing ones: a
 * last-cycle context under a parent, a read-access context linking the last written and the read
 * context to a correction memory, jump-label and loop-end correction contexts relating the context
 * written before and inside the jump label or loop end, and a disableable context pairing an
 * enabled and a disabled variant.
 */
using Siemens.Welrator.Safety.Interface.DataContracts;
using Siemens.Welrator.Safety.Interface.Trees;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.GlobalData
{
    interface ICalculationContextFactory
    {
        ICalculationContext CreateCalculationContext(long bSignatureValue, string debugName, GlobalContextDirectionType direction = GlobalContextDirectionType.None, ICalculationContext parent = null);
        ICalculationContext CreateUndeterminedRoutedCalculationContext();
        ICalculationContext CreateLastCycleCalculationContext(ICalculationContext parent, GlobalContextDirectionType directionType);
        ICalculationReadAccessContext CreateCalculationReadAccessContext(ICalculationContext lastWrittenContext, ICalculationContext readContext, IGlobalContextElement readContextElement, IGlobalContextCorrectionMemory memory);
        ICalculationJumpLabelCorrectionContext CreateCalculationJumpLabelCorrectionContext(ICalculationContext lastWrittenContextBeforeJumpLabel,
            ICalculationContext lastWrittenContextInJumpLabel, JumpLabelDirection direction, ICalculationContext dCorrection);
        ICodeRepresentingCaluclationJumpLabelCorrectionContext CreateCodeRepresentingCalculationJumpLabelCorrectionContext(IGlobalContextElement readContextElement, ICalculationContext correctionReadContext,
            ICalculationContext correctionWriteContext, ICalculationJumpLabelCorrectionContext calculationJumpLabelCorrectionContext);
        ICalculationLoopEndCorrectionContext CreateCalculationLoopEndCorrectionContext(ICalculationContext lastWrittenContext, ICalculationContext calculationContextSetInLoopEnd);
        IDisableableCalculationContext CreateDisableableCalculationContext(ICalculationContext enabledCalculationContext,
            ICalculationContext disabledCalculationContext);
    }
}
