/*
 * A switch box gate lays out its sons as enable, value, a run of case pins, an else pin and a run
 * of send pins, with both runs sized by one cardinality. GetPinID maps a son index to its pin
 * using the cardinality stored in the part attributes. CalcCardinality derives that number back
 * from a node's son count. GetRelation turns the operator text stored for a pin into a Condition.
 */
using System;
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
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLD.DOGates.ExtensibleGates;
using Siemens.Welrator.Lang.FLDiagram.DOL.PartAttributes;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Gates.ExtensibleGates
{
	#region SWITCH Gate

	internal class SwitchGate : ExtensibleOutGate, IFLDSwitchGate
	{
		public SwitchGate(IFLDFamily family, GateTypeInternal type)
			: base(family, type)
		{
		}

		#region Abstract methods

		public override IFLDPartConnection ExpandManyPins(IFLDPart part, IFLDPartConnection c, IFLDPinInstance p)
		{
			return part.ExpandZeroOrManyZeroBased(c, p);
		}

		public override IFLDPartAttributes NewPartAttributes(IFLDNet net, int partUID)
		{
			return new SwitchBoxAttributes(net, this);
		}
		public override int NumberOfSons(int size, IFLDPartAttributes partAttributes)
		{
			return size;
		}

		public override int CalcCardinality(IFLDNode n)
		{
			// Enable, value and else take three sons, and each cardinality step adds one case and
			// one send pin; 7 sons give (7 - 3) / 2 = 2.
			return (n.CountSons() - 3) / 2;
		}

		public override IFLDPartConnectionInternalUId GetPinID(TargetType targetType, int sonNumber, IFLDPartAttributes attribs)
		{
			if (sonNumber < 0)
			{
				return PinID.Get(PinNames.Par);
			}

			// The cardinality is taken from the attributes, not the node. With cardinality 2, son
			// 0 is Enable, 1 SimpleValue, 2 and 3 Case 0 and 1, 4 Else, and 5 and 6 Send 0 and 1.
			int cardinality = 0;
			attribs.TryGetSingleCard(out cardinality);

			if (sonNumber == 0)
				return PinID.Get(PinNames.Enable);

			if (sonNumber == 1)
				return PinID.Get(PinNames.SimpleValue);

			// Else is tested before the case range, so index cardinality + 2 never turns into a
			// case pin.
			if (sonNumber == cardinality + 3 - 1)
				return PinID.Get(PinNames.Else);

			if (sonNumber > 1 && sonNumber <= cardinality + 3 - 1)
				return new NumberedPinID(PinNames.Case, sonNumber - 2);
			else
				return new NumberedPinID(PinNames.Send, sonNumber - (3 + cardinality));
		}

		public Condition GetRelation(IFLDPart part, string pinname)
		{
			if (part == null)
				throw new ArgumentNullException("part");

			if (pinname == null)
				throw new ArgumentNullException("pinname");

			IFLDPartAttributes attribs = part.PartAttributes;

			// The pin name is upper-cased with the invariant culture before the lookup. With no
			// attributes or no operator dictionary, the default Condition is returned.
			if ((attribs != null) && (attribs.PinOperatorDict != null))
			{
				string sOp = attribs.PinOperatorDict[pinname.ToUpperInvariant()];

				return GetRelation(sOp);
			}
			else
			{
				return default(Condition);
			}
		}


		public Condition GetRelation(string sOp)
		{
			// Operators not listed below, including null, leave the default Condition.
			Condition eRelation = default(Condition);

			switch (sOp)
			{
				case ">=":
					eRelation = Condition.RelationGE;
					break;

				case ">":
					eRelation = Condition.RelationGT;
					break;

				case "==":
					eRelation = Condition.RelationEQ;
					break;

				case "<=":
					eRelation = Condition.RelationLE;
					break;

				case "<":
					eRelation = Condition.RelationLT;
					break;

				case "<>":
					eRelation = Condition.RelationNE;
					break;
			}

			return eRelation;
		}
		public override bool SupportsTemplateName(TemplateType type, string templateName)
		{
			// Case templates whose name starts with CASE, compared ordinally and so
			// case-sensitively, are accepted without asking the family. Every other name is
			// decided by Family.HasTemplate.
			if (type == TemplateType.Case && templateName.StartsWith("CASE", StringComparison.Ordinal))
			{
				return true;
			}
			return Family.HasTemplate(type, templateName);
		}
		#endregion Abstract methods
	}

	#endregion SWITCH Gate
}
