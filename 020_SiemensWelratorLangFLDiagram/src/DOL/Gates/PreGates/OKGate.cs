/*
 * Fills the inherited m_opArray with eight operators, sg1 to sg8, once the base constructor has
 * run; each operator's position in the array is the index it is looked up by.
 */
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Gates.PreGates;

internal class OKGate : OKBaseGate
{
	public OKGate(IFLDFamily family, GateTypeInternal type)
		: base(family, type)
	{
		m_opArray = new PlusOperator[8]
		{
			PlusOperator.sg1,
			PlusOperator.sg2,
			PlusOperator.sg3,
			PlusOperator.sg4,
			PlusOperator.sg5,
			PlusOperator.sg6,
			PlusOperator.sg7,
			PlusOperator.sg8
		};
	}
}
