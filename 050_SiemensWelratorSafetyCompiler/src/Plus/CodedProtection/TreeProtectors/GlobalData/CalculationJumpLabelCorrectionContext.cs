/*
 * Computes the correction value needed at a jump label from two calculation contexts: the last one
 * written before the label and the last one written inside it. A forward jump uses the difference
 * of their sums directly. A backward jump negates that difference and adds the sum of a separate D
 * correction context.
 */
using Siemens.Welrator.Safety.Interface.DataContracts;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using System;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.GlobalData
{
	internal class CalculationJumpLabelCorrectionContext : ICalculationJumpLabelCorrectionContext, ICalculationFormulaContext
	{
		private readonly JumpLabelDirection m_Direction;

		public ICalculationContext LastWrittenContextBeforeJumpLabel { get; }

		public ICalculationContext LastWrittenContextInJumpLabel { get; }

		public ICalculationContext DCorrectionValue { get; }

		public CalculationJumpLabelCorrectionContext(ICalculationContext lastWrittenContextBeforeJumpLabel, ICalculationContext lastWrittenContextInJumpLabel, JumpLabelDirection direction, ICalculationContext dCorrection)
		{
			m_Direction = direction;
			DCorrectionValue = dCorrection;
			LastWrittenContextBeforeJumpLabel = lastWrittenContextBeforeJumpLabel;
			LastWrittenContextInJumpLabel = lastWrittenContextInJumpLabel;
		}

		public long CorrectionValue()
		{
			// Example: an in-label Sum of 50 and a before-label Sum of 30 give 20 for a forward
			// jump; with a D correction Sum of 7, a backward jump gives −20 + 7 = −13.
			if (m_Direction == JumpLabelDirection.Forward)
			{
				return LastWrittenContextInJumpLabel.Sum - LastWrittenContextBeforeJumpLabel.Sum;
			}
			if (m_Direction == JumpLabelDirection.Backward)
			{
				return -(LastWrittenContextInJumpLabel.Sum - LastWrittenContextBeforeJumpLabel.Sum) + DCorrectionValue.Sum;
			}
			// Any other direction value throws, so a new enum member needs its own branch here.
			throw new NotSupportedException("Direction of JumpLabel is not Forward nor Backward");
		}
	}
}
