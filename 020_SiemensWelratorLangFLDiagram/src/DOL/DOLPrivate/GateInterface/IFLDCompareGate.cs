using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface
{
	/// <summary> 
	/// Oberfläche für alle
	/// Compare
	/// Gates. 
	/// Siehe auch: 
	/// FLDCompareTransform.cs, 
	/// FLDUnified.cs, 
	/// FLDCompareType.cs, 
	/// FLDInterger.cs, 
	/// FLDReal.cs
	/// FLDCompareDIntDW.cs,
	/// FLDCompareUIntUW.cs,
	/// FLDCompareIntInt.cs, 
	/// FLDCompareRealReal.cs,
	/// FLDCompareTimeTime.cs,
	/// FLDCompareDateDate.cs, 
	/// sowie FLDCompareDTDT.cs
	/// FLDCompareBoolBool.cs
	/// FLDCompareMemOpMemOp.cs
	/// FLDCompareStdOpStdOp.cs
	/// FLDCompareWordWord.cs
	/// FLDCompareStdOpInt.cs
	/// FLDCompareByteBits.cs
	/// sowie FLDCompareBaseGateExported.
	/// </summary>
	internal interface IFLDCompareGate : IFLDPreGate, IFLDContactGate, IFLDGate, IFLDCompareBaseGate
	{
		/// <summary>
		/// Maps a compare operator to the one actually emitted for this gate; the result can differ
		/// from the input, so callers should use the returned operator rather than the one they
		/// passed.
		/// </summary>
		PlusOperator GetDynamicPlusOperator(PlusOperator op);

		/// <summary>
		/// Some of the input types may require the use of the "NOT" operator to emulate a negation
		/// without "dangling pins". (Negation by pin formatting)
		/// One shouldn't use the "NOT" for formatted comparison with STRING/WSTRING data types.
		/// </summary>
		/// <param name="compareType"></param>
		/// <returns>returns true in the case one must generate "NOT" for a negation.</returns>
		bool MustGenerateNOTIfNegated(TypeClass compareType);
	}
}
