using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface
{
	/// <summary> 
	/// Oberfläche für alle Pre-Kontakte/Kontaktzweige/Gruppen-Gates.
	/// Dies sind alle Gates, welche Bit-Wert verknüpfen.
	/// Darunter fallen auch Gates, welche Operanden-Gruppenkontakte darstellen
	/// wie <c>FLD_OperandContact</c> in FLD_Contact.cs (Öffner-, Schließer-, Flankigen Operandenkontakt)
	/// sowie Standardgates wie PosEdge, AND, UNKNOWN, OR - dies alles in FLDUnified.cs und FLDLogic.cs.
	/// Zuletzt aber bei FLDKOP_Coil_Negated, FLDKOP_Coil, FLDKOP_Coil_Set und FLDKOP_Coil_Reset in FLDCoils.cs.
	/// Siehe auch: 
	/// IFLDGate.cs, IFLDPreBoxGate.cs.
	/// </summary>
	internal interface IFLDPreGate : IFLDContactGate, IFLDGate
	{
		/// <summary> Gets the primary plus operator (such as PlusOperator.And, PlusOperator.Or) based on OperatorLogicType.</summary>
		PlusOperator GetPlusOperator( OperatorLogicType ot, TypeClass opt );

		/// <summary>
		/// Gets the Plus operator for this LogicalType that qualifies the operand as <b>POSITIVE</b>.
		/// In other words, the Plus operators returned by this function are to be used when this gate does
		/// not have <i> an automatically handled 'NOT' connection</i>.
		///
		/// It is basically equivalent to some:
		///     case OperatorLogicType.And: op = PlusOperator.And; break;    - For OperatorLogicType.And
		///     case OperatorLogicType.Or: op = PlusOperator.Or; break;      - For OperatorLogicType.Or
		///     case OperatorLogicType.Xor: op = PlusOperator.Xor; break;    - For OperatorLogicType.Xor
		/// </summary>
		/// <param name="ot">Logical type of the gate.</param>
		/// <returns>Appropriate, positive PlusOperator for the logical type.</returns>
		PlusOperator GetPositivePlusOperator( OperatorLogicType ot );

		/// <summary>
		/// Returns true, if the given operand must be positively loaded for this type of gate.
		/// </summary>
		bool OperandGeneratesLoads( IIdent operand );

		/// <summary>
		/// Checks, if the Node has a connected wire with a variable address,
		/// because such a wire would overwrite the RLO, independend from the context
		/// of the Node.
		/// </summary>
		bool GenerationOverwritesRLO( DOLPrivate.FLDInterface.IFLDNode node );

		/// <summary>
		/// Determines if this gate can be calculated.
		/// </summary>
		/// <param name="srcType">The type of the source operand.</param>
		/// <returns>True, if the gate can be calculated, false otherwise.</returns>
		bool CanBeCalculatedByDebugInfo( TypeClass srcType );
	}
}
