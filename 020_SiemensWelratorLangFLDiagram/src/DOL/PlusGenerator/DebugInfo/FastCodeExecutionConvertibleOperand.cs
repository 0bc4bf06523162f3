/*
 * Answers for a convertible operand without carrying any debug data. The source and destination
 * operands and the result of logic after the convert all resolve to one shared null debug operand,
 * both callbacks are null, and the finalize and link steps do nothing. Convert code can therefore
 * run through it without reading values or adding statements.
 */
using Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Interface;
using Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.DebugInfo
{
	internal class FastCodeExecutionConvertibleOperand : IConvertibleOperand
	{
		#region Fields

		/// <summary>
		/// Static, so every instance returns this same null operand, and creating many of these
		/// objects adds no further operand.
		/// </summary>
		static readonly IDebugOperand s_NullValue = new NullDebugOperand();

		#endregion Fields

		#region Properties

		/// <inheritdoc/>
		public IDebugOperand SrcOperand => s_NullValue;

		/// <inheritdoc/>
		public IDebugOperand DestOperand => s_NullValue;

		/// <inheritdoc/>
		IDebugOperand IConvertibleOperand.RloAfterConvert => s_NullValue;

		/// <inheritdoc/>
		public AfterConvertCallback AfterConvertCallback => null;

		/// <inheritdoc/>
		public AfterConvertCallback ExplicitAfterConvertCallback => null;

		#endregion Properties

		#region Methods

		/// <inheritdoc/>
		public void FinalizeConvert()
		{ }

		/// <inheritdoc/>
		public void FinalizeConvertAndAttachRlo()
		{ }

		/// <inheritdoc/>
		public void LinkOperandToRealStatement(IRealStatement realStatement)
		{ }

		#endregion Methods
	}
}
