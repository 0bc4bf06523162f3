/*
 * Provides the shared base for contact gates that map an operator logic type to a code-generation
 * operator through the m_opArray table each subclass fills. It decides whether an operand produces
 * loads: a Simatic storage whose parent statement is Load, or whose type class is ClassAnyTypeA.
 * Parse generates code for the compile pin's connection. The constructor installs a first-wire
 * selector, which subclasses may replace.
 */
using System;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.FldPartsVector;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Gates.PreGates;

internal abstract class PreGate : ContactGate, IFLDPreGate, IFLDContactGate, IFLDGate
{
	protected const int opArySize = 8;

	protected PlusOperator[] m_opArray;

	protected PreGate(IFLDFamily family, GateTypeInternal type)
		: base(family, type)
	{
		WireSelector = new WireSelectorFirstWire();
	}

	public override bool HasLogicalOperators(IFLDPart part)
	{
		return true;
	}

	public virtual bool GenerationOverwritesRLO(IFLDNode node)
	{
		IFLDNode first = node.First;
		// If the node has no first child, or that child has no tree reference, null is passed, and
		// OperandGeneratesLoads then returns false.
		return OperandGeneratesLoads((first != null && first.TreeReference != null) ? (first.TreeReference.Ident as ISimaticStorage) : null);
	}

	public virtual bool CanBeCalculatedByDebugInfo(TypeClass srcType)
	{
		return true;
	}

	public override bool CanHaveNegatedOutput(IFLDPart part)
	{
		if (part != null && part.Net.Language.IsAnyLAD())
		{
			// A negated output is allowed only in LAD-family nets, and only when the wire on pin Q
			// is the powerline; a missing wire yields false.
			return part.AccessHelper.GetConnection(PinNames.Q).Wire?.Powerline ?? false;
		}
		return false;
	}

	public virtual PlusOperator GetPlusOperator(PlusGenerator.OperatorLogicType ot, TypeClass opt)
	{
		return m_opArray[(int)ot];
	}

	public virtual PlusOperator GetPositivePlusOperator(PlusGenerator.OperatorLogicType ot)
	{
		// This reads one slot below GetPlusOperator, so a logic type of value 3 returns
		// m_opArray[2]; value 0 would index -1.
		return m_opArray[(int)(ot - 1)];
	}

	public bool OperandGeneratesLoads(IIdent operand)
	{
		if (operand is ISimaticStorage welratorStorage && (welratorStorage.ParentSpecificStatement == ParentSpecificStatement.Load || welratorStorage.Type.TypeClass == TypeClass.ClassAnyTypeA))
		{
			return true;
		}
		return false;
	}

	public override void Parse(IFLDNode current, IFLDPlusFragment frag)
	{
		current.Part.AccessHelper.TryGetConnection(PlusCompilePin(), out var conn);
		// The connection is shortened before code is generated from it, so the generated fragment
		// reflects the shortened connection.
		Gate.Shorten(conn);
		conn.GeneratePlus(frag);
		// Debug info for the outgoing line is skipped when the parent node uses set logic.
		if (!current.Parent.IsSetLogic())
		{
			frag.CreateDebugInfoForConnectedLineOut(conn);
		}
	}
}
