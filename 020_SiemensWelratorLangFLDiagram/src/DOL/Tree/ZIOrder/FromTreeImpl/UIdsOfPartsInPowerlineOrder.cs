/*
 * Walks a node tree depth-first and lists the unique ids of parts and wires in an order set by
 * each node's line-in connection. A node whose line-in wire counts as the powerline comes before
 * its gate-based child nodes. Any other node comes after its children. For negated nodes in
 * LAD/KOP networks, the ids of an adjacent Not part, and for a part node also its CLK wire, follow
 * the node. The public entry first checks that the start node belongs to the tree, then keeps only
 * ids that are keys of the base Parts map.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.SectionConst;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Tree.ZIOrder.FromTreeImpl
{
	internal class UIdsOfPartsInPowerlineOrder : ZIOrderFromTreeBase
	{
		public UIdsOfPartsInPowerlineOrder(IFLDTree tree, IFLDNet net)
			: base(tree, net)
		{
		}

		/// <summary>
		/// Lazy recursive iterator. An id of 0 is never emitted, so nodes with neither a positive
		/// PartKey nor a WireKey only pass on their children and Not ids.
		/// </summary>
		private IEnumerable<int> ParseTreeForPowerline(IFLDNode node)
		{
			if (node == null)
			{
				throw new ArgumentNullException("node");
			}
			// Uses PartKey when it is positive and falls back to WireKey otherwise, so a node with
			// PartKey 0 and WireKey 7 yields 7.
			int uId = UIdsOfPartsInPowerlineOrder.GetUIdFromNode(node);
			bool lineInIsConnectedToPowerline = UIdsOfPartsInPowerlineOrder.IsLineInConnectedToPowerline(node.Part);
			if (lineInIsConnectedToPowerline && uId != 0)
			{
				yield return uId;
			}
			foreach (IFLDNode child in this.GetListOfSonNodesGateBasedFromNode(node))
			{
				foreach (int childUId in this.ParseTreeForPowerline(child))
				{
					yield return childUId;
				}
			}
			// Post-order position: emitted only after every descendant's ids.
			if (!lineInIsConnectedToPowerline && uId != 0)
			{
				yield return uId;
			}
			foreach (int notPartUId in this.GetUIdOfNotPart(node))
			{
				yield return notPartUId;
			}
		}

		/// <summary>
		/// Filters the node itself out of the gate-based list, so the recursion cannot revisit the
		/// same node and loop forever.
		/// </summary>
		private IEnumerable<IFLDNode> GetListOfSonNodesGateBasedFromNode(IFLDNode node)
		{
			foreach (IFLDNode fldnode in this.GetListOfNodesGateBasedFromNode(node))
			{
				if (fldnode != node)
				{
					yield return fldnode;
				}
			}
		}

		private static int GetUIdFromNode(IFLDNode node)
		{
			int result;
			if (node.PartKey <= 0)
			{
				result = node.WireKey;
			}
			else
			{
				result = node.PartKey;
			}
			return result;
		}

		private static bool IsLineInConnectedToPowerline(IFLDPart part)
		{
			IFLDPartConnection lineInConnection;
			// A null part or a missing line-in connection both leave the connection null, which
			// makes the result false.
			if (part == null || !part.AccessHelper.TryGetLineInConnection(out lineInConnection))
			{
				lineInConnection = null;
			}
			bool result = false;
			bool? powerline;
			if (lineInConnection == null)
			{
				powerline = null;
			}
			else
			{
				IFLDWire wire = lineInConnection.Wire;
				powerline = ((wire != null) ? new bool?(wire.Powerline) : null);
			}
			// A null Powerline value, caused by no connection or no wire, counts as false here.
			if (powerline.GetValueOrDefault())
			{
				result = true;
			}
			else
			{
				IFLDReference firstReference;
				if (lineInConnection == null)
				{
					firstReference = null;
				}
				else
				{
					IFLDWire wire2 = lineInConnection.Wire;
					if (wire2 == null)
					{
						firstReference = null;
					}
					else
					{
						IEnumerable<IFLDReference> references = wire2.AccessHelper.GetReferences();
						firstReference = ((references != null) ? references.FirstOrDefault<IFLDReference>() : null);
					}
				}
				// Second test: the line-in wire also counts as the powerline when its first
				// reference has a null Ident.
				if (firstReference != null && (object)firstReference.Ident == null)
				{
					result = true;
				}
			}
			return result;
		}

		private IEnumerable<int> GetUIdOfNotPart(IFLDNode node)
		{
			if (node.Negated && base.NetworkLanguageIsAnyLadKop())
			{
				if (node.Part != null)
				{
					IFLDPart part = node.Part;
					IFLDPartConnection lineOutConnection;
					// Applies only when no input pin is negated and the line-out wire has exactly
					// two connections. Index 1 is then read as the far end.
					if (!part.AccessHelper.GetConnections().Any((IFLDPartConnection a) => a.Pin.Direction == PinDirection.Input && a.Negated) && part.AccessHelper.TryGetLineOutConnection(out lineOutConnection) && lineOutConnection.Wire != null && lineOutConnection.Wire.AccessHelper.ConnectionCount == 2)
					{
						IFLDPartConnection targetConnection = lineOutConnection.Wire.Connections[1].AsPartConnection;
						if (targetConnection != null && targetConnection.Part != null && targetConnection.Part.GateFacade.GateType == GateTypeInternal.Not)
						{
							IFLDPart notPart = targetConnection.Part;
							yield return notPart.UId;
							IFLDWire notWire;
							notPart.AccessHelper.TryGetWire(PinNames.CLK, out notWire);
							// Skips the CLK wire when it is this node's own wire, so that id is
							// not emitted twice.
							if (notWire != null && notWire.UId != node.WireKey)
							{
								yield return notWire.UId;
							}
						}
					}
				}
				else if (node.GateType == GateTypeInternal.None && node.Part == null && node.Wire != null)
				{
					// For a wire-only node, a Not part on connection 0 wins. Connection 1 is
					// checked only when connection 0 has none.
					IFLDWire wire = node.Wire;
					IFLDPartConnection firstConnection = wire.Connections[0] as IFLDPartConnection;
					if (firstConnection != null && firstConnection.Part != null && firstConnection.Part.GateFacade.GateType == GateTypeInternal.Not)
					{
						yield return firstConnection.Part.UId;
					}
					else
					{
						IFLDPartConnection partConnection = wire.Connections[1].AsPartConnection;
						if (partConnection != null && partConnection.Part != null && partConnection.Part.GateFacade.GateType == GateTypeInternal.Not)
						{
							yield return partConnection.Part.UId;
						}
					}
				}
			}
		}

		public IEnumerable<int> GetUIdsOfPartsInPowerlineOrder(IFLDNode start)
		{
			base.CheckNodeBelongsToTree(start);
			// Ids not present in Parts are dropped. For example, a wire id with no matching Parts
			// key is removed.
			return (from a in this.ParseTreeForPowerline(start).ToList<int>()
				where base.Parts.Keys.Contains(a)
				select a).ToList<int>();
		}
	}
}
