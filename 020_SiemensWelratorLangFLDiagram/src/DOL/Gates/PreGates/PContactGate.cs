/*
 * Builds a trigger contact gate whose operator table is pe1 to pe8, filled after the
 * TriggerContactGate constructor has set the part and wire selectors.
 */
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Gates.PreGates;

internal class PContactGate : TriggerContactGate
{
	public PContactGate(IFLDFamily family, GateTypeInternal type)
		: base(family, type)
	{
		// PreGate.GetPlusOperator returns the entry at the logic type's integer value, so value 0
		// gives pe1 and value 7 gives pe8; GetPositivePlusOperator reads one slot lower.
		m_opArray = new PlusOperator[8]
		{
			PlusOperator.pe1,
			PlusOperator.pe2,
			PlusOperator.pe3,
			PlusOperator.pe4,
			PlusOperator.pe5,
			PlusOperator.pe6,
			PlusOperator.pe7,
			PlusOperator.pe8
		};
	}
}
