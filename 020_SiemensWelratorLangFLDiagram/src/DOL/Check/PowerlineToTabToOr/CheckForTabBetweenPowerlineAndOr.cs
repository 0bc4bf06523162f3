using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using GateFamilyTypeEnum = Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface.FamilyType;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Check.PowerlineToTabToOr
{
	/// <summary>
	/// Holds the last check result, so one instance has to run RunCheck before RunRepair.
	/// </summary>
	internal class CheckForTabBetweenPowerlineAndOr
	{
		/// <summary>
		/// This variable keeps track of the last result or the document. Typically, this allows
		/// to save re-character the document in the 'Repair' methods (if there was no error).
		/// </summary>
		private TabBetweenPowerlineAndOrResult? m_LastCheckResult = null;

		internal CheckForTabBetweenPowerlineAndOr()
		{
		}

		/// <summary>
		/// This method checks if there is a TAB to the left of the specified part.
		/// </summary>
		/// <param name="currentPart"></param>
		/// <param name="visitedParts">List of IUIds of already visted parts. Has 
		/// to be a List because '.Contains'-method has to be accessible.</param>
		/// <returns></returns>
		private bool HasTABToTheLeft(IFLDPart currentPart, IList<int> visitedParts)
		{
			if(currentPart == null)
			{
				return false;
			}
			if(visitedParts == null) { throw new ArgumentNullException("visitedParts"); }
			// A part reached a second time returns false, so cycles end and shared parts are
			// searched only once.
			if(visitedParts.Contains(currentPart.UId))
			{
				return false;
			}
			else
			{
				visitedParts.Add(currentPart.UId);
			}

			// Functional gates are traced through every input wire; other gates only through their
			// single line-in connection.
			if(currentPart.GateFacade.FamilyFacade.FamilyType == GateFamilyTypeEnum.Functional)
			{
				foreach(IFLDPartConnection inputConnection in currentPart.Connections.Values)
				{
					if(inputConnection.Wire != null && inputConnection.Pin.Dir == PinDirection.Input)
					{
						IList<IFLDWireConnection> wireConnections = inputConnection.Wire.Connections;

						// A wire with more than two connections, or none, is a branch, which is
						// reported as a TAB.
						if(wireConnections.Count > 2 || wireConnections.Count < 1)
						{
							return true;
						}

						// Only the first connection of the wire is followed, taken as the driving
						// side; a reference ends the walk without a TAB.
						if(wireConnections[0] is IFLDPartConnection)
						{
							if(HasTABToTheLeft(((IFLDPartConnection)wireConnections[0]).Part, visitedParts))
							{
								return true;
							}
						}
						else if(!(wireConnections[0] is IFLDReference))
						{
							throw new NetException("Found IConnection not being a Connection or Reference.");
						}
					}
				}
			}
			else
			{
				currentPart.AccessHelper.TryGetLineInConnection(out IFLDPartConnection inputConnection);
				IFLDWire wire = (inputConnection != null) ? inputConnection.Wire : null;
				if(wire != null)
				{
					if(wire != null &&
					   wire.AccessHelper.ConnectionCount != 0)
					{
						// Above two connections the wire branches, which counts as a TAB.
						if(wire.AccessHelper.ConnectionCount > 2)
						{
							return true;
						}

						IFLDWireConnection wireConnection = wire.Connections[0];
						if(wireConnection is IFLDPartConnection)
						{
							if(HasTABToTheLeft(((IFLDPartConnection)wireConnection).Part, visitedParts))
							{
								return true;
							}
						}
						else if(!(wireConnection is IFLDReference))
						{
							throw new NetException("Found IFLDWireConnection not being a IFLDPartConnection or IFLDReference.");
						}
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Helper method for the tree-based-check of "TAB to OR".
		/// </summary>
		/// <param name="tabOperand"></param>
		/// <param name="tab"></param>
		/// <param name="errorLogicO"></param>
		/// <returns></returns>
		private bool IsThereALogicOBetweenTheTabOperandAndTheTab(IFLDNode tabOperand, IFLDNode tab, out IFLDNode errorLogicO)
		{
			if(tabOperand == null) { throw new ArgumentNullException("tabOperand"); }
			if(tabOperand.Gate.Type != GateTypeInternal.TabOperand) { throw new ArgumentException("The tabOperand node has to be of GateType TabOperand. But it isn't!", "tabOperand"); }
			if(tab == null) { throw new ArgumentNullException("tab"); }
			if(tab.Gate.Type != GateTypeInternal.Tab) { throw new ArgumentException("The tab node has to be of GateType Tab. But it isn't!", "tab"); }

			errorLogicO = null;
			// Walks up from the operand toward its TAB; if the TAB is not an ancestor, the walk
			// runs up to the root.
			for(IFLDNode current = tabOperand; current != null && current != tab; current = current.Parent)
			{
				if(current.Gate.Type == GateTypeInternal.O)
				{
					errorLogicO = current;
					return true;
				}
			}

			// OK
			return false;
		}

		/// <summary>
		/// Helper method for the net-based-check of "TAB to OR".
		/// </summary>
		/// <param name="net"></param>
		private void EnsureCheckOnlyRunsInAnyFBD(IFLDNet net)
		{
			if(!net.Language.IsAnyFBD())
			{
				// This check only makes sense for FBD.
				throw new NotImplementedException("The check for TAB between Powerline and OR on the Net is only allowed for FBD");
			}
		}

		/// <summary>
		/// Helper method for the net-based-check of "TAB to OR".
		/// </summary>
		/// <param name="net"></param>
		/// <returns></returns>
		private bool IsThereALogicOBetweenTheTabOperandAndTheTabNetBased(IFLDNet net)
		{
			// This same list is used in all tree-traversels to save the visited parts. It is
			// shared by the checks of all O-parts, so each part is visited only once.
			IList<int> tabsWithOrs = new List<int>();
			// Stops at the first O part that has a TAB to its left.
			return 
				net.Parts.Values.Where(a => a.GateFacade.GateType == GateTypeInternal.O)
					.Any(a => HasTABToTheLeft(a, tabsWithOrs));
		}

		/// <summary>
		/// Converts the result of the boolean check into the required OO result.
		/// </summary>
		/// <param name="foundTabBetweenPowerlineAndOr"></param>
		/// <returns></returns>
		private static TabBetweenPowerlineAndOrResult ToCheckResult(bool foundTabBetweenPowerlineAndOr)
		{
			if(!foundTabBetweenPowerlineAndOr)
			{
				return TabBetweenPowerlineAndOrResult.Passed;
			}
			else
			{
				return TabBetweenPowerlineAndOrResult.Failed;
			}
		}

		/// <summary>
		/// Helper method for the tree-based-check of "TAB to OR". It just finds the starting node.
		/// </summary>
		/// <param name="tree"></param>
		/// <param name="errorLogicO"></param>
		/// <param name="errorTab"></param>
		/// <returns></returns>
		private bool IsThereALogicOBetweenTheTabOperandAndTheTab(IFLDTree tree, out IFLDNode errorLogicO, out IFLDNode errorTab)
		{
			errorLogicO = null;
			errorTab = null;

			if(tree?.Root == null)
			{
				// Nothing found - OK
				return false;
			}

			return IsThereALogicOBetweenTheTabOperandAndTheTab(tree.Root, new Dictionary<int, IFLDNode>(), out errorLogicO, out errorTab);
		}

		/// <summary>
		/// Helper method for the tree-based-check of "TAB to OR". It recursively walks the tree
		/// starting at the specified node.
		/// </summary>
		/// <param name="current"></param>
		/// <param name="tabWireKeyToTabNode"></param>
		/// <param name="errorLogicO"></param>
		/// <param name="errorTab"></param>
		/// <returns></returns>
		private bool IsThereALogicOBetweenTheTabOperandAndTheTab(IFLDNode current, IDictionary<int, IFLDNode> tabWireKeyToTabNode, out IFLDNode errorLogicO, out IFLDNode errorTab)
		{
			errorLogicO = null;
			errorTab = null;

			if(current == null)
			{
				return false;
			}

			if(tabWireKeyToTabNode == null) { throw new ArgumentNullException("tabWireKeyToTabNode"); }

			// This guy can have SonNodes - actually 2.
			//  But one has to be checked in the tree
			if(current.Gate.Type == GateTypeInternal.TabOperand)
			{
				// Relies on the TAB node being visited before its operand, so the key is already
				// in the map; otherwise the indexer throws KeyNotFoundException.
				IFLDNode tab = tabWireKeyToTabNode[current.WireKey];
				if(IsThereALogicOBetweenTheTabOperandAndTheTab(current, tab, out errorLogicO))
				{
					errorTab = tab;
					return true;
				}
			}
			else if(current.Gate.Type == GateTypeInternal.Tab)
			{
				// Add throws if a second TAB with the same wire key is still open on the current
				// path.
				tabWireKeyToTabNode.Add(current.WireKey, current);
			}

			// We don't care for rungs, because the tab cannot be inside. It's not allowed.
			foreach(IFLDNode sonNode in current.GetSonNodes())
			{
				if(IsThereALogicOBetweenTheTabOperandAndTheTab(sonNode, tabWireKeyToTabNode, out errorLogicO, out errorTab))
				{
					return true;
				}
			}

			// Update list. Because the current node is the last one holding an output wire, it will be
			// the only consumer of all wires with the key.
			if(current.Gate.Type == GateTypeInternal.Tab)
			{
				tabWireKeyToTabNode.Remove(current.WireKey);
			}

			return false;
		}

		/// <summary>
		/// Method runs a precheck for a given FBD-net to verify it needs to be checked for
		/// "TABS between Powerline and OR". This method will only return true if all conditions
		/// apply:<br />
		/// - there are parts with O-Gate <br />
		/// - there are wires with at least three connections
		/// </summary>
		/// <param name="net"></param>
		/// <returns></returns>
		public bool CheckRequired(IFLDNet net)
		{
			// A net with no O part, or without a wire of three or more connections, cannot have a
			// branch feeding an OR, so the full check is skipped.
			if(net == null) { throw new ArgumentNullException("net"); }

			if(net.Parts.Values.Any(a => a.GateFacade.GateType == GateTypeInternal.O))
			{
				// Three connections, for example one source and two sinks, is the smallest branch.
				return net.Wires.Values.Any(a => a.AccessHelper.ConnectionCount >= 3);
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// This method runs the "TAB to OR" check on the specified FBD-net only if it is in a FBD-view-mode.
		/// </summary>
		/// <param name="net"></param>
		/// <returns></returns>
		public TabBetweenPowerlineAndOrResult RunCheck(IFLDNet net)
		{
			if(net == null) { throw new ArgumentNullException("net"); }

			//this will throw an exception if not the check is not applicable on this language
			EnsureCheckOnlyRunsInAnyFBD(net);
			TabBetweenPowerlineAndOrResult tabAnywhere = ToCheckResult(IsThereALogicOBetweenTheTabOperandAndTheTabNetBased(net));

			// Stored so RunRepair can act on the latest result, whether it came from a net or a
			// tree check.
			m_LastCheckResult = tabAnywhere;
			return tabAnywhere;
		}

		/// <summary>
		/// This method runs the "TAB to OR" check on the specified LAD-Tree.
		/// </summary>
		/// <param name="tree"></param>
		/// <returns></returns>
		public TabBetweenPowerlineAndOrResult RunCheck(IFLDTree tree)
		{
			return RunCheck(tree, out _, out _);
		}

		/// <summary>
		/// This method runs the "TAB to OR" check on the specified LAD-Tree.
		/// </summary>
		/// <param name="tree"></param>
		/// <param name="errorTabUId"></param>
		/// <param name="errorOUId"></param>
		/// <returns></returns>
		public TabBetweenPowerlineAndOrResult RunCheck(IFLDTree tree, out int errorTabUId, out int errorOUId)
		{
			if(tree == null) { throw new ArgumentNullException("tree"); }

			IFLDNode errorLogicO;
			IFLDNode errorTab;
			TabBetweenPowerlineAndOrResult tabAnywhere = ToCheckResult(IsThereALogicOBetweenTheTabOperandAndTheTab(tree, out errorLogicO, out errorTab));
			m_LastCheckResult = tabAnywhere;

			// Set call-by-pointer parameters.
			errorTabUId = (errorTab != null) ? errorTab.WireKey : 0; //it's a conincidence that the wireKey is the uid of the tab
			errorOUId = (errorLogicO != null) ? errorLogicO.PartKey : 0; //it's a conincidence that the PartKey is the uid of the O

			return tabAnywhere;
		}

		/// <summary>
		/// This method converts the specified LAD-unit to FBD if the preceding check failed.
		/// </summary>
		/// <param name="compileUnit"></param>
		/// <returns></returns>
		public TabBetweenPowerlineAndOrResult RunRepair(ICompileUnit compileUnit)
		{
			// Parameter checking.
			if(compileUnit == null) { throw new ArgumentNullException("compileUnit"); }
			if(!m_LastCheckResult.HasValue) { throw new NetException("A preceding call to 'RunCheck' was not done (or not in the same instance)."); }

			// If the check has already passed ...
			if(m_LastCheckResult.Value == TabBetweenPowerlineAndOrResult.Passed)
			{
				// ... do not do anything and return "OK".
				return TabBetweenPowerlineAndOrResult.Passed;
			}


			// A failed result on a unit that is not LAD falls through and is reported as Passed.
			if((m_LastCheckResult.Value == TabBetweenPowerlineAndOrResult.Failed) && compileUnit.ProgrammingLanguage.IsAnyLAD())
			{
				// Setup the FBD counterpart of the LAD source language.
				BlockHandling.DOLExternal.ProgrammingLanguage targetLanguage;
				switch(compileUnit.ProgrammingLanguage)
				{
					// If the specified source language is LAD, change it to FBD ..
					case BlockHandling.DOLExternal.ProgrammingLanguage.LAD:
						targetLanguage = BlockHandling.DOLExternal.ProgrammingLanguage.FBD;
						break;

					// ... or if the specified source language is F-LAD, change it to F-FBD
					case BlockHandling.DOLExternal.ProgrammingLanguage.F_LAD:
						targetLanguage = BlockHandling.DOLExternal.ProgrammingLanguage.F_FBD;
						break;

					// ... or if the specified source language is LAD (IEC), change it to FBD (IEC)
					case BlockHandling.DOLExternal.ProgrammingLanguage.LAD_IEC:
						targetLanguage = BlockHandling.DOLExternal.ProgrammingLanguage.FBD_IEC;
						break;

					// Unexpected languages are rejected.
					default:
						return TabBetweenPowerlineAndOrResult.Failed;
				}

				// Last, but not least, convert the unit.
				compileUnit.ConvertTo(targetLanguage, true);

				// But verify the document is no longer LAD and actually has been converted.
				if(!compileUnit.ProgrammingLanguage.IsAnyLAD())
				{
					return TabBetweenPowerlineAndOrResult.Repaired;
				}
				else
				{
					return TabBetweenPowerlineAndOrResult.Failed;
				}
			}

			// Last option.
			return TabBetweenPowerlineAndOrResult.Passed;
		}
	}
}
