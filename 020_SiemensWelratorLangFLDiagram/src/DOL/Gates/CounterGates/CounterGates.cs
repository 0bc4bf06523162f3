/*
 * Two counter box gates each bar some output pins from connection and override CheckSons.
 * CheckSons takes a node's first son from First, then walks its siblings through Right and matches
 * each son to a pin position. It returns an ErrorMessage on the first violation, or null when the
 * sons pass. CDGate also passes nested subtrees to their own gate's CheckNode, while CTDGate adds
 * debug info for an unconnected line output.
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

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Gates.CounterGates
{
	#region CD Gate

	internal class CDGate : CounterGate
	{
		public CDGate(IFLDFamily family, GateTypeInternal type) : base(family, type)
		{
		}

		#region Abstract methods

		/// <summary>
		/// CdOut is never connectable on this gate; every other pin falls back to the base counter
		/// rule.
		/// </summary>
		public override bool IsPinConnectable(IFLDPartConnectionInternalUId pinID)
		{
			if (pinID.Name == PinNames.CdOut)
			{
				return false;
			}

			return base.IsPinConnectable(pinID);
		}

		/// <summary>
		/// An error the caller already found is handed straight back, so the checks below run only
		/// on a clean node.
		/// </summary>
		protected override ErrorMessage CheckSons(IFLDNode current, ErrorMessage errorMessage, GateTypeInternal gt, ref IFLDNode son)
		{
			if (errorMessage != null)
			{
				return errorMessage;
			}

			son = current.First;

			// The first son must be a set box node or a leaf; the error names its gate type, or an
			// empty string when there is no son at all.
			if (son == null || !son.IsSetBoxNodeOrLeaf())
			{
				return new ErrorMessage(null, (int)ErrorCode.UNSPEC_GATE_NOT_ALLOWED_ON_NODE_POSITION, son != null ? son.GateType.ToString() : String.Empty, gt.ToString());
			}

			if (son != null)
			{
				errorMessage = son.Gate.CheckNode(son);

				if (errorMessage != null)
				{
					return errorMessage;
				}
			}

			// Sibling pins are numbered from 1. rEsetPresent latches once a Reset son with an
			// ident is met, so it affects only pins visited after Reset.
			int pinNo = 1;
			bool rEsetPresent = false;

			while ((son = son.Right) != null)
			{
				IFLDPartConnectionInternalUId pinID = null;

				// Without a part no pin ID is found, so the switch is skipped and only the
				// recursion below runs for that son.
				if (current.Part != null)
				{
					pinID = current.Gate.GetPinID(TargetType.MC7Plus, pinNo, current.PartAttributes);
				}

				IFLDPartConnection conn = null;

				if (pinID != null)
				{
					current.Part.AccessHelper.TryGetConnection(pinID, out conn);

					if (pinID.Name == PinNames.Reset && son.TreeReference != null && son.TreeReference.Ident != null)
					{
						rEsetPresent = true;
					}
				}

				bool pcOutput = false;

				// A son wired to a Bool output pin is exempt from the Contact requirement in the
				// Cv and default cases.
				if ((conn != null) && (conn.Pin.Dir == PinDirection.Output) && (conn.Pin.Type == TypeClass.Bool))
				{
					pcOutput = true;
				}

				if (pinID != null)
				switch (pinID.Name)
				{
					case PinNames.CdOut:
						// A CdOut son may only be a Nop, or a Contact that has no tree reference
						// or whose reference carries neither a display name nor an ident.
						if (son.Gate.Type != GateTypeInternal.Nop
							&& (son.Gate.Type != GateTypeInternal.Contact || son.TreeReference != null && (!String.IsNullOrEmpty(son.TreeReference.DisplayName) || son.TreeReference.Ident != null)))
						{
							return new ErrorMessage(null, (int)ErrorCode.GATE_NOT_ALLOWED_ON_NODE_POSITION, son.GateType.ToString(), gt.ToString());
						}
						break;

					case PinNames.Cv:
						// After a Reset with an ident, a Cv son without an ident must be a Contact
						// unless it feeds a Bool output.
						if (!pcOutput && rEsetPresent)
						{
							if (son.TreeReference == null || son.TreeReference.Ident == null)
							{
								if (son.GateType != GateTypeInternal.Contact)
								{
									return new ErrorMessage(null, (int)ErrorCode.GATE_NOT_ALLOWED_ON_NODE_POSITION, son.GateType.ToString(), gt.ToString());
								}
							}
						}
						break;

					default:
						// Any other son on a non-input pin that is not a Bool output must be a
						// Contact.
						if (!pcOutput && conn != null && conn.Pin.Dir != PinDirection.Input && son.GateType != GateTypeInternal.Contact)
						{
							return new ErrorMessage(null, (int)ErrorCode.GATE_NOT_ALLOWED_ON_NODE_POSITION, son.GateType.ToString(), gt.ToString());
						}
						break;
				}

				// next recursion...
				if (son.First != null)
				{
					errorMessage = son.First.Gate.CheckNode(son.First);

					if (errorMessage != null)
					{
						return errorMessage;
					}
				}

				pinNo++;
			}

			// all ok...
			return null;
		}
		#endregion Abstract methods
	}

	#endregion CD Gate

	#region CTD Gate

	internal class CTDGate : IECCounterGate
	{
		public CTDGate(IFLDFamily family, GateTypeInternal type) : base(family, type)
		{
		}

		#region Abstract methods

		/// <summary>
		/// Returns false only when EN is unset (a missing value counts as false) and a first son
		/// exists that is not a Nop.
		/// </summary>
		public override bool CheckNopNodes(IFLDNode node)
		{
			if (node == null)
			{
				throw new ArgumentNullException("node");
			}

			if (!node.PartAttributes.EN.GetValueOrDefault() && node.First != null && node.First.Gate.Type != GateTypeInternal.Nop)
			{
				return false;
			}

			return true;
		}

		protected override DOL.ClassicGenerator.ErrorMessage CheckSons(IFLDNode current, ErrorMessage errorMessage, GateTypeInternal gt, ref IFLDNode son)
		{
			// Right siblings are counted from 1: the fourth must be a Nop, and the others must be
			// set box nodes or leaves. With no sons, or on success, the incoming errorMessage is
			// returned unchanged, and no subtree is rechecked.
			int pinNo = 0;

			son = current.First;

			if (son == null)
			{
				return errorMessage;
			}

			if (son.IsSetBoxNodeOrLeaf())
			{
				while ((son = son.Right) != null)
				{
					pinNo++;

					bool wrongGate;
					if (pinNo == 4)
					{
						wrongGate = son.GateType != GateTypeInternal.Nop;
					}
					else
					{
						wrongGate = !son.IsSetBoxNodeOrLeaf();
					}

					if (wrongGate)
					{
						return new ErrorMessage(null, (int)ErrorCode.GATE_NOT_ALLOWED_ON_NODE_POSITION, son.GateType.ToString(), gt.ToString());
					}
				}

				return errorMessage;
			}
			else
			{
				return new ErrorMessage(null, (int)ErrorCode.UNSPEC_GATE_NOT_ALLOWED_ON_NODE_POSITION, son.GateType.ToString(), gt.ToString());
			}
		}

		public override bool IsPinConnectable(IFLDPartConnectionInternalUId pinID)
		{
			PinNames pinName = pinID.Name;

			switch (pinName)
			{
				case PinNames.CdOut:
				case PinNames.CuOut:
				case PinNames.Qe:
					// not connectable for CTD!
					return false;
			}

			return base.IsPinConnectable(pinID);
		}

		protected override void CreateDebugInfoForUnconnectedLineOut(IFLDPartConnection lineOutConnection, IFLDPlusFragment frag)
		{
			// The counter instance referenced by the connection's part supplies the Bool member
			// named by sIECCounterQ_Down, which becomes the debug RLO attached to that part.
			IIdent counterVar = GetCounterInstanceReference(lineOutConnection.Part).Ident;

			frag.DebugRlo = frag.DebugInfo.ReadMember(counterVar, TypeClass.Bool,
							frag.IdentInfo.sIECCounterQ_Down);
			frag.DebugRlo.Attach(lineOutConnection.Part);
		}

		#endregion Abstract methods
	}

	#endregion CTD Gate
}
