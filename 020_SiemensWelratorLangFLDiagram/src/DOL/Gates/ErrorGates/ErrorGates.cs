/*
 * Two error-reading box gates built on EnBoxGate. GetErrorGate fixes its node count at two and
 * uses LOGICIN3 for its logic input. GetErrorIDGate inherits that node count but switches the
 * operator to LOGICIN4.
 */
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.IdentManager.BlockDOLExternal.DebugInfo;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLPrivate.Types.TypeBuilderThingsV2;
using Siemens.Welrator.Lang.Types.DOLPrivate.Types.ProvidedTypes;
using Siemens.Welrator.Lang.Types.DOLExternal.Types.BasicTypeInfo;
using Siemens.Welrator.Lang.FLDiagram.DOL.NetElement;
using Siemens.Welrator.Lang.FLDiagram.DOL.CompilerSettings;
using Siemens.Welrator.Lang.FLDiagram.DOL.Generator2;
using Siemens.Welrator.Lang.FLDiagram.DOL.ClassicGenerator;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLD.DOGates.BoxGates;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLD.DOGates;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using Siemens.Welrator.Lang.Symbols.DOLExternal.PLSymbols;
using Siemens.Welrator.Lang.Types.DOLPrivate.Types.UDT;
using Siemens.Welrator.Lang.IdentManager.DOLPrivate.Ident;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Gates.ErrorGates
{
	#region GE Gate

	internal class GetErrorGate : EnBoxGate
	{
		public GetErrorGate(IFLDFamily family, GateTypeInternal type) : base(family, type)
		{
		}

		#region Abstract methods

		/// <summary>
		/// The count stays at two whatever the part attributes hold.
		/// </summary>
		public override int NoOfNodes(IFLDPartAttributes partAttributes)
		{
			return 2;
		}

		/// <summary>
		/// bNegated is ignored, so negated and plain inputs get the same operator.
		/// </summary>
		public override PlusOperator GetPlusLogicInOperator(bool bNegated)
		{
			return PlusOperator.LOGICIN3;
		}

		#endregion Abstract methods
	}
	#endregion GE Gate

	#region GID Gate

	/// <summary>
	/// Reuses the two-node layout of GetErrorGate and changes only the logic-in operator.
	/// </summary>
	internal class GetErrorIDGate : GetErrorGate
	{
		public GetErrorIDGate(IFLDFamily family, GateTypeInternal type) : base(family, type)
		{
		}

		#region Abstract methods

		/// <summary>
		/// As in the base gate, the negation flag has no effect on the operator returned here.
		/// </summary>
		public override PlusOperator GetPlusLogicInOperator(bool bNegated)
		{
			return PlusOperator.LOGICIN4;
		}

		#endregion Abstract methods
	}
	#endregion GID Gate

}
