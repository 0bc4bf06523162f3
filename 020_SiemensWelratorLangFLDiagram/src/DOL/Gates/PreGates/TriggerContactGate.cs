/*
 * Implements the trigger contact gate, which selects parts and wires from its family type,
 * including the reference wire. It reports logical operators only when the operand on pin V does
 * not generate loads, using PreGate's rule: Load parent statement or ClassAnyTypeA type. It also
 * supplies the factory's trigger-contact sanity check.
 */
using System;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.FldPartsVector;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.Extension;
using Siemens.Welrator.Lang.FLDiagram.DOL.Tree.SanityCheck.Impl.Interfaces;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Gates.PreGates;

internal class TriggerContactGate : PreGate, IFLDTriggerContactGate, IFLDPreGate, IFLDContactGate, IFLDGate
{
	public TriggerContactGate(IFLDFamily family, GateTypeInternal type)
		: base(family, type)
	{
		// Both selectors replace the first-wire selector set by the PreGate constructor; family is
		// dereferenced here without a null check.
		PartSelector = new PartSelectorPartAndNotPart(family.Type);
		WireSelector = new WireSelectorPartAndReferenceWire(family.Type);
	}

	/// <summary>
	/// Throws unless the part is non-null, has a gate and belongs to the TriggerContact family.
	/// </summary>
	public override bool HasLogicalOperators(IFLDPart part)
	{
		if (part == null)
		{
			throw new ArgumentNullException("part");
		}
		if (part.Gate == null)
		{
			throw new ArgumentException("part does not have a Gate", "part");
		}
		if (part.GateFacade.FamilyFacade.FamilyType != FamilyType.TriggerContact)
		{
			throw new ArgumentException("part is not a TriggerContact", "part");
		}
		// A pin V operand that is a Load storage makes this false; any other operand, including a
		// non-storage ident, makes it true.
		return !OperandGeneratesLoads(part.AccessHelper.GetReference(PinNames.V).Ident);
	}

	public override INodeCheck GetSanityCheckForNode(ICheckImplFactory factory)
	{
		if (factory == null)
		{
			throw new ArgumentNullException("factory");
		}
		return factory.GetTriggerContactGateCheck();
	}
}
