/*
 * Wraps a jump-label correction and adds a pair of read and write contexts, so the result covers
 * both the label and the code that applies it. The three label contexts pass through from the
 * wrapped object, and memory lookups go to the read context element. The correction value is the
 * wrapped value plus the difference of the read and write sums.
 */
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.GlobalData
{
	internal class CodeRepresentingCaluclationJumpLabelCorrectionContext : ICodeRepresentingCaluclationJumpLabelCorrectionContext, ICalculationJumpLabelCorrectionContext, ICalculationFormulaContext, ICodeRepresentingCalculationFormulaContext, IContainsGlobalContextCorrectionMemory
	{
		private readonly ICalculationJumpLabelCorrectionContext m_CalculationJumpLabelCorrectionContext;

		public IGlobalContextElement ReadContextElement { get; }

		public ICalculationContext CorrectionReadContext { get; }

		public ICalculationContext CorrectionWriteContext { get; }

		/// <summary>
		/// These pass through to the wrapped object, so they always match what its own
		/// CorrectionValue uses.
		/// </summary>
		public ICalculationContext LastWrittenContextBeforeJumpLabel => m_CalculationJumpLabelCorrectionContext.LastWrittenContextBeforeJumpLabel;

		public ICalculationContext LastWrittenContextInJumpLabel => m_CalculationJumpLabelCorrectionContext.LastWrittenContextInJumpLabel;

		public ICalculationContext DCorrectionValue => m_CalculationJumpLabelCorrectionContext.DCorrectionValue;

		public CodeRepresentingCaluclationJumpLabelCorrectionContext(IGlobalContextElement readContextElement, ICalculationContext correctionReadContext, ICalculationContext correctionWriteContext, ICalculationJumpLabelCorrectionContext calculationJumpLabelCorrectionContext)
		{
			ReadContextElement = readContextElement;
			CorrectionReadContext = correctionReadContext;
			CorrectionWriteContext = correctionWriteContext;
			m_CalculationJumpLabelCorrectionContext = calculationJumpLabelCorrectionContext;
		}

		public bool TryGetMemory<T>(out T memory) where T : class, IGlobalContextCorrectionMemory
		{
			// The memory is taken from the read element rather than held here.
			return ReadContextElement.TryGetMemory<T>(out memory);
		}

		public T GetMemory<T>() where T : class, IGlobalContextCorrectionMemory
		{
			return ReadContextElement.GetMemory<T>();
		}

		public long CorrectionValue()
		{
			// Example: a wrapped correction of 20, a read Sum of 12 and a write Sum of 5 give 20 +
			// 7 = 27. When the wrapped object is a CalculationJumpLabelCorrectionContext, an
			// unknown direction throws from this call.
			long readWriteDifference = CorrectionReadContext.Sum - CorrectionWriteContext.Sum;
			return m_CalculationJumpLabelCorrectionContext.CorrectionValue() + readWriteDifference;
		}
	}
}
