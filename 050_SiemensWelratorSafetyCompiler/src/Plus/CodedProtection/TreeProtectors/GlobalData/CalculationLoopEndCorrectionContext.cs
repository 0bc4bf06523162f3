/*
 * Holds the two calculation contexts compared at a loop end and returns how far the context set
 * there differs from the last written one.
 */
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.GlobalData
{
	internal class CalculationLoopEndCorrectionContext : ICalculationLoopEndCorrectionContext, ICalculationFormulaContext
	{
		public ICalculationContext CalculationContextSetInLoopEnd { get; }

		public ICalculationContext LastWrittenContext { get; }

		public CalculationLoopEndCorrectionContext(ICalculationContext lastWrittenContext, ICalculationContext calculationContextSetInLoopEnd)
		{
			LastWrittenContext = lastWrittenContext;
			CalculationContextSetInLoopEnd = calculationContextSetInLoopEnd;
		}

		public long CorrectionValue()
		{
			// Example: a loop-end Sum of 40 and a last-written Sum of 25 give 15.
			return CalculationContextSetInLoopEnd.Sum - LastWrittenContext.Sum;
		}
	}
}
