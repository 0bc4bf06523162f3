/*
 * Defines a range gate whose operator table runs from snu to awc. Its part and wire selectors are
 * built from the family type. Part attributes come from the generic templated form, and the sanity
 * check comes from the factory's range-gate check.
 */
using System;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.FldPartsVector;
using Siemens.Welrator.Lang.FLDiagram.DOL.Tree.SanityCheck.Impl.Interfaces;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Gates.PreGates;

internal class RangeGate : PreGate
{
	public RangeGate(IFLDFamily family, GateTypeInternal type)
		: base(family, type)
	{
		m_opArray = new PlusOperator[8]
		{
			PlusOperator.snu,
			PlusOperator.snd,
			PlusOperator.we,
			PlusOperator.de,
			PlusOperator.ge,
			PlusOperator.lee,
			PlusOperator.awi,
			PlusOperator.awc
		};
		// The base constructor has already received family; this check guards the family.Type
		// reads just below.
		if (family == null)
		{
			throw new ArgumentNullException("family");
		}
		PartSelector = new PartSelectorPartAndNotPart(family.Type);
		WireSelector = new WireSelectorWireAndNotWire(family.Type);
	}

	public override IFLDPartAttributes NewPartAttributes(IFLDNet net, int partUID)
	{
		return GetNewGenericTemplatedPartAttributes(net);
	}

	/// <summary>
	/// Pins map one to one onto sons, so son 2 is family pin 2.
	/// </summary>
	public override int GetFamilyPinNumber(int sonNumber)
	{
		return sonNumber;
	}

	public override INodeCheck GetSanityCheckForNode(ICheckImplFactory factory)
	{
		if (factory == null)
		{
			throw new ArgumentNullException("factory");
		}
		return factory.GetRangeGateCheck();
	}
}
