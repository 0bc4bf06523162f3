/*
 * Creates the FBD form of the logic operations used to compute debug results of logic. Each call
 * to And, Or or Xor returns a new operation bound to the shared part status calculator, and the
 * nested variants reuse the plain ones, so FBD treats nested logic like flat logic. An operation
 * passes its first operand through unchanged and clears its first-logic flag. After that, it
 * combines the current Rlo with each further operand through the calculator's matching And, Or or
 * Xor. For example, AND over a, b, c gives a, then And(Rlo, b), then And(Rlo, c).
 */
using Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.DebugInfo
{
	internal class FbdLogicCalculator : AbstractLogicCalculator
	{
		/// <summary>
		/// Handed to every operation this class creates, so all of them report through one
		/// calculator.
		/// </summary>
		readonly IPartStatusCalculator PartStatusCalculator;

		#region Constructors

		public FbdLogicCalculator(IPartStatusCalculator partStatusCalculator)
		{
			PartStatusCalculator = partStatusCalculator;
		}

		#endregion Constructors

		#region Overrides of AbstractLogicCalculator

		public override ILogicOperation And()
		{
			return new FbdAndLogicOperation(PartStatusCalculator);
		}

		public override ILogicOperation Or()
		{
			return new FbdOrLogicOperation(PartStatusCalculator);
		}

		/// <summary>
		/// No separate nested OR exists here; this returns a fresh operation exactly as Or does.
		/// </summary>
		public override ILogicOperation NestedOr()
		{
			return Or();
		}

		/// <summary>
		/// Same for nested AND: a fresh plain AND operation.
		/// </summary>
		public override ILogicOperation NestedAnd()
		{
			return And();
		}

		public override ILogicOperation Xor()
		{
			return new FbdXorLogicOperation(PartStatusCalculator);
		}

		#endregion Overrides of AbstractLogicCalculator

		/// <summary>
		/// Holds the per-operation state of whether the next operand is the first. Each factory
		/// call returns a new instance, so every operation starts with the flag set.
		/// </summary>
		abstract class AbstractFbdLogicOperation : AbstractLogicOperation
		{
			#region Fields

			bool m_IsFirstLogic = true;

			#endregion Fields

			#region Constructors

			protected AbstractFbdLogicOperation(IPartStatusCalculator partStatusCalculator)
				: base(partStatusCalculator)
			{ }

			#endregion Constructors

			public override bool IsFirstLogic => m_IsFirstLogic;

			/// <summary>
			/// Only ever clears the flag; nothing here sets it back to true on the same instance.
			/// </summary>
			protected void ResetIsFirstLogic()
			{
				m_IsFirstLogic = false;
			}
		}

		sealed class FbdAndLogicOperation : AbstractFbdLogicOperation
		{
			#region Constructors

			public FbdAndLogicOperation(IPartStatusCalculator partStatusCalculator)
				: base(partStatusCalculator)
			{ }

			#endregion Constructors

			#region Overrides of AbstractLogicOperation

			/// <summary>
			/// The first operand has nothing to combine with yet, so it is returned as given and
			/// the flag is cleared for all later operands.
			/// </summary>
			protected override IDebugOperand CalculateFirstLogic(IDebugOperand operandWithNegation)
			{
				ResetIsFirstLogic();
				return operandWithNegation;
			}

			/// <summary>
			/// Later operands are combined with the Rlo held by the base operation.
			/// </summary>
			protected override IDebugOperand CalculateLogic(IDebugOperand operandWithNegation)
			{
				return PartStatusCalculator.And(Rlo, operandWithNegation);
			}

			#endregion Overrides of AbstractLogicOperation
		}

		sealed class FbdOrLogicOperation : AbstractFbdLogicOperation
		{
			#region Constructors

			public FbdOrLogicOperation(IPartStatusCalculator partStatusCalculator)
				: base(partStatusCalculator)
			{ }

			#endregion Constructors

			#region Overrides of AbstractLogicOperation

			protected override IDebugOperand CalculateFirstLogic(IDebugOperand operandWithNegation)
			{
				ResetIsFirstLogic();
				return operandWithNegation;
			}

			protected override IDebugOperand CalculateLogic(IDebugOperand operandWithNegation)
			{
				return PartStatusCalculator.Or(Rlo, operandWithNegation);
			}

			#endregion Overrides of AbstractLogicOperation
		}

		sealed class FbdXorLogicOperation : AbstractFbdLogicOperation
		{
			#region Constructors

			public FbdXorLogicOperation(IPartStatusCalculator partStatusCalculator)
				: base(partStatusCalculator)
			{ }

			#endregion Constructors

			#region Overrides of AbstractLogicOperation

			protected override IDebugOperand CalculateFirstLogic(IDebugOperand operandWithNegation)
			{
				ResetIsFirstLogic();
				return operandWithNegation;
			}

			/// <summary>
			/// Combined pairwise with Rlo, so for three operands the result is Xor(Xor(a, b), c).
			/// </summary>
			protected override IDebugOperand CalculateLogic(IDebugOperand operandWithNegation)
			{
				return PartStatusCalculator.Xor(Rlo, operandWithNegation);
			}

			#endregion Overrides of AbstractLogicOperation
		}
	}
}
