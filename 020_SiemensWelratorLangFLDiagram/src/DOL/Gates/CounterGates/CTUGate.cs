using System;
using Siemens.Automation.DomainServices.Interfaces;
using Siemens.Automation.Utilities;
using Siemens.Welrator.Lang.FLDiagram.DOL.ClassicGenerator;
using Siemens.Welrator.Lang.FLDiagram.DOL.CompilerSettings;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Gates.CounterGates
{
	/// <summary>
	/// Structural checks for this counter box: son layout, connectable pins, and debug info for an
	/// unconnected output.
	/// </summary>
	internal class CTUGate : IECCounterGate
	{
		#region CTOR
		public CTUGate(IFLDFamily family, GateTypeInternal type) : base(family, type)
		{

		}
		#endregion

		/// <summary>
		/// Unless EN is set to true, the second son must be a Nop node or this returns false. With
		/// EN set to true the check always passes.
		/// </summary>
		public override bool CheckNopNodes(IFLDNode node)
		{
			if (node == null) throw new ArgumentNullException("node");
			if (node.PartAttributes.EN.HasValue == false || node.PartAttributes.EN.Value == false)
			{
				if (node.First.Right.Gate.Type != GateTypeInternal.Nop)
					return false; //Mcc command exists without nop nodes so it is a check node!
			}
			return true;
		}

		/// <summary>
		/// Layout rule: the first son is a box node or leaf, the next two are Nop nodes, and every
		/// later son is a box node or leaf. On success the incoming errorMessage is returned
		/// unchanged.
		/// </summary>
		protected override ErrorMessage CheckSons(IFLDNode current, ErrorMessage errorMessage, GateTypeInternal gt, ref IFLDNode son)
		{
			int sonPos = 0;

			// the rule, 'every node needs a son' is already checked before, and when no
			// son is available, we cannot call CheckNode.
			son = current.First;
			if (son == null || !son.IsSetBoxNodeOrLeaf())
			{
				return new ErrorMessage(null, 33 /*ParserMessages.ERR_NTB_SONURLAUBER1_P2*/, son != null ? son.GateType.ToString() : string.Empty, gt.ToString());
			}

			// The loop starts at the second son, so sonPos 1 is the son right after the first.
			while ((son = son.Right) != null) // for PV, ...
			{
				sonPos++;
				// the first two following sons must be nop nodes, all others must be nodes or leafs
				bool notAllowed = ((sonPos == 1) || (sonPos == 2)) ? (son.GateType != GateTypeInternal.Nop) : (son.IsSetBoxNodeOrLeaf() == false);
				if (notAllowed)
				{
					return new ErrorMessage(null, 34 /*ParserMessages.ERR_NTB_SONURLAUBER2_P2*/, son.GateType.ToString(), gt.ToString());
				}
			}

			return errorMessage;
		}

		public override bool IsPinConnectable(IFLDPartConnectionInternalUId pinID)
		{
			// Q, ENO and RLO never accept a network; all other pins defer to the base rule.
			if (pinID.Name == PinNames.Q) // No internal or external network shall be connected to Pin Q
				return false;
			//fix for #X-42-62597 - do not allow networks as inputs of variable reference. This method is used in FLDiagram compiler only. (The brivobex/step7 compiler is without problems.)
			//In fldiagram variable references have no property "pulled"
			else if (pinID.Name == PinNames.ENO || pinID.Name == PinNames.RLO) // No internal or external network shall be connected to Pin ENO or RLO
				return false;

			return base.IsPinConnectable(pinID);
		}

		/// <summary>
		/// Same debug RLO as the up/down form, but the member name is taken from frag.IdentInfo.
		/// </summary>
		protected override void CreateDebugInfoForUnconnectedLineOut(IFLDPartConnection lineOutConnection, IFLDPlusFragment frag)
		{
			IIdent counterInstance = GetCounterInstanceReference(lineOutConnection.Part).Ident;

			frag.DebugRlo = frag.DebugInfo.ReadMember(counterInstance, TypeClass.BOOL, frag.IdentInfo.sIECCounterQ_Up);
			//Diese Stelle muss gesetzt werden, sonnst erfolgt keine Compilermeldung in EfiCide
			frag.DebugRlo.Attach(lineOutConnection.Part);
		}
	}
}
