using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using System.Collections.Generic;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.DebugInfo;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface
{
	 /// <summary>
	 /// Leitet alle Eigenschaften vom IFLDEnBoxGate ab.
	 /// Gate für dynamischen Binärgates.
	 /// GATES: IFLDExtensibleBinaryGate.cs FLDMultiplier.cs FLDAdder.cs FLDDynandGate.cs
	 /// FLDDynorGate.cs FLDDynxorGate.cs FLDMax.cs
	 /// </summary>
	 internal interface IFLDExtensibleBinaryGate : IFLDEnBoxGate, IFLDBoxGate, IFLDGate
	 {
		/// <summary>
		/// Can this gate fail?
		/// </summary>
		/// <returns>True, if the operation can fail.</returns>
		bool OperationCanFail();

		/// <summary>
		/// Returns true, if the instance can be calculated at compile time.
		/// </summary>
		bool CanCalculateRlo( PlusOperator operation );

		/// <summary>
		/// Calculates CRLO.
		/// </summary>
		/// <param name="statusCalculator">StatusCalculater.</param>
		/// <param name="operation">Used PlusOperator</param>
		/// <param name="type">Determined type.</param>
		/// <param name="dest">Destination operand.</param>
		/// <param name="inputs">Input operands of the operation.</param>
		/// <returns>Returns the result value.</returns>
		IDebugOperand CalculateRlo( IPartStatusCalculator statusCalculator, PlusOperator operation, TypeClass type, IConvertibleOperand dest, ICollection<IConvertibleOperand> inputs );
	}
}
