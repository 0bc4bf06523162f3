/*
 * Lazily turns one compile unit's diagram into a flat list of tree-builder nodes and answers
 * lookups against it. Every public query that needs nodes goes through Resolve, which on first use
 * fetches the root node from the compile unit. It then walks the tree depth-first (sons before the
 * node, then right siblings) and asks the node factory for a node for each diagram node that has a
 * representation. A map from diagram node to built node and an ordered list hold the same nodes,
 * and the overflow and multi-root flags are set while nodes are added. The label defined in this
 * network is looked up once in the constructor, and disposal frees the node list and the native
 * temps held for the root node.
 */
using System.Linq;

namespace Siemens.Welrator.Safety.Compiler.TreeBuilder.KopFup.Entities
{
	internal class FNet : Siemens.Welrator.Safety.Interface.DisposableObjectBase, Siemens.Welrator.Safety.Interface.TreeBuilder.IFNet, System.IEquatable<Siemens.Welrator.Safety.Interface.TreeBuilder.IFNet>, Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes.IFNodeVisitable
	{
		[System.Obsolete("Workaround: Remove as soon as userthread calculation works properly")]
		private readonly global::Siemens.Welrator.PlcLanguages.BlockLogic.ICompileUnit m_CompileUnit;

		private readonly Siemens.Welrator.Safety.Compiler.TreeBuilder.KopFup.Factories.IKopFupNodeFactory m_FNodeFactory;

		private readonly Siemens.Welrator.Safety.Interface.Common.IBlCommonFactory m_BlCommonFactory;

		/// <summary>
		/// Keys are diagram nodes already turned into built nodes; serves GetFNode lookups and
		/// stops a node being created twice when the tab-gate walk visits a subtree again.
		/// </summary>
		private System.Collections.Generic.Dictionary<Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.IClassicNode, Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes.IFNode> m_FNodesMap;

		/// <summary>
		/// Built nodes in walk order; null until the first Resolve, which is exactly what
		/// NeedsResolving tests.
		/// </summary>
		private System.Collections.Generic.List<Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes.IFNode> m_FNodes;

		/// <summary>
		/// Becomes true once any added node is an overflow gate and is never cleared afterwards.
		/// </summary>
		private bool m_HasOverflow;

		/// <summary>
		/// Becomes true once any added node reports ConnectedToMultiRoot; never cleared.
		/// </summary>
		private bool m_HasMultiRoot;

		/// <summary>
		/// Filled by the HasRootNode getter through its out argument, so it stays null until a
		/// resolve has run; OnDispose uses it to free the compile unit's native temps.
		/// </summary>
		private Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.IClassicNode m_RootNode;

		private readonly Siemens.Welrator.Safety.Interface.Common.Idents.IIdentWrapper m_Label;

		private readonly Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefLocation m_LabelLocation;

		private readonly Siemens.Welrator.Safety.Interface.TreeBuilder.ICoverCache m_CoverCache;

		private readonly int m_NetworkDisplayNumber;

		private Siemens.Welrator.Safety.Interface.Compiler.Plus.FailsafeMake.Entities.IFModules m_UsedFModules;

		private System.Collections.Generic.HashSet<Siemens.Welrator.Safety.Interface.FOM.IFCommunication> m_UsedFCommunications;

		public System.Collections.Generic.IEnumerable<Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes.IFNode> FNodes
		{
			get
			{
				base.CheckForDisposed();
				Resolve();
				return m_FNodes;
			}
		}

		public bool HasOverflow
		{
			get
			{
				base.CheckForDisposed();
				Resolve();
				return m_HasOverflow;
			}
		}

		public bool HasMultiRoot
		{
			get
			{
				base.CheckForDisposed();
				Resolve();
				return m_HasMultiRoot;
			}
		}

		public Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions.IFPlainSourceBlock ParentBlock => ParentContentBlock.FPlainSourceBlock;

		public Siemens.Welrator.Safety.Interface.TreeBuilder.IPlainSourceBlockContent ParentContentBlock
		{
			get;
		}

		private bool NeedsResolving => m_FNodes == null;

		/// <summary>
		/// Each read asks the compile unit again and overwrites m_RootNode. A false result from
		/// getRootNode raises a FailsafeException, while a successful call that yields null just
		/// means there is no tree to walk and the node list stays empty.
		/// </summary>
		private bool HasRootNode
		{
			get
			{
				if (m_CompileUnit.getRootNode(out m_RootNode))
				{
					return m_RootNode != null;
				}
				throw new Siemens.Welrator.Safety.Interface.FailsafeException("FUP tree is invalid or corrupted", ParentBlock.FBlock, m_CompileUnit.RefID);
			}
		}

		public int CompileUnitRefId
		{
			get
			{
				base.CheckForDisposed();
				return m_CompileUnit.RefID;
			}
		}

		public bool StartsWithLabel
		{
			get
			{
				base.CheckForDisposed();
				return m_Label != null;
			}
		}

		public Siemens.Welrator.Safety.Interface.Common.Idents.IIdentWrapper Label
		{
			get
			{
				if (!StartsWithLabel)
				{
					throw new System.InvalidOperationException("This network does not start with a label. Please ask StartsWithLabel before accessing!");
				}
				return m_Label;
			}
		}

		public Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefLocation LabelLocation
		{
			get
			{
				if (!StartsWithLabel)
				{
					throw new System.InvalidOperationException("This network does not start with a label. Please ask StartsWithLabel before accessing!");
				}
				return m_LabelLocation;
			}
		}

		/// <summary>
		/// Built once from the modules of every node and cached; reading it goes through FNodes and
		/// so forces a resolve.
		/// </summary>
		public Siemens.Welrator.Safety.Interface.Compiler.Plus.FailsafeMake.Entities.IFModules UsedFModules
		{
			get
			{
				if (m_UsedFModules == null)
				{
					m_UsedFModules = new Siemens.Welrator.Safety.Interface.Compiler.Plus.FailsafeMake.Entities.FModules(FNodes.Select((Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes.IFNode t) => t.UsedFModules));
				}
				return m_UsedFModules;
			}
		}

		public System.Collections.Generic.IEnumerable<Siemens.Welrator.Safety.Interface.FOM.IFCommunication> UsedFCommunications
		{
			get
			{
				// The hash set merges a communication used by several nodes into one entry; the
				// set is cached after the first read.
				if (m_UsedFCommunications == null)
				{
					m_UsedFCommunications = new System.Collections.Generic.HashSet<Siemens.Welrator.Safety.Interface.FOM.IFCommunication>(FNodes.SelectMany((Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes.IFNode t) => t.UsedFCommunications));
				}
				return m_UsedFCommunications;
			}
		}

		public int NetworkDisplayNumber
		{
			get
			{
				base.CheckForDisposed();
				return m_NetworkDisplayNumber;
			}
		}

		public Siemens.Welrator.Safety.Interface.FOM.IFRuntimegroup Runtimegroup
		{
			get;
			private set;
		}

		public FNet(Siemens.Welrator.Safety.Interface.FOM.IFRuntimegroup fRuntimegroup, Siemens.Welrator.Safety.Interface.TreeBuilder.IPlainSourceBlockContent parentContentBlock, global::Siemens.Welrator.PlcLanguages.BlockLogic.ICompileUnit compileUnit, Siemens.Welrator.Safety.Compiler.TreeBuilder.KopFup.Factories.IKopFupNodeFactory fNodeFactory, Siemens.Welrator.Safety.Interface.Common.IBlCommonFactory blCommonFactory, Siemens.Welrator.Safety.Interface.TreeBuilder.ICoverCache coverCache, Siemens.Welrator.Safety.Interface.FOM.IFailsafeIdentManager failsafeIdentManager, int networkDisplayNumber)
		{
			if (fRuntimegroup == null)
			{
				throw new System.ArgumentNullException("fRuntimegroup");
			}
			if (parentContentBlock == null)
			{
				throw new System.ArgumentNullException("parentContentBlock");
			}
			if (compileUnit == null)
			{
				throw new System.ArgumentNullException("compileUnit");
			}
			if (fNodeFactory == null)
			{
				throw new System.ArgumentNullException("fNodeFactory");
			}
			Runtimegroup = fRuntimegroup;
			m_CompileUnit = compileUnit;
			m_FNodeFactory = fNodeFactory;
			m_BlCommonFactory = blCommonFactory;
			ParentContentBlock = parentContentBlock;
			// Must run after m_CompileUnit and m_BlCommonFactory are set, since the label search
			// uses the compile unit's RefID and the factory to wrap a found label.
			TryFindPossibleLabel(failsafeIdentManager, out m_Label, out m_LabelLocation);
			m_CoverCache = coverCache;
			m_NetworkDisplayNumber = networkDisplayNumber;
		}

		/// <summary>
		/// Looks through the labels the ident manager lists for this network and keeps one that has
		/// a definition location here. If several labels match, the last one in the list wins; if
		/// one label has more than one such location, Single throws. With no match the outputs stay
		/// null and the default location.
		/// </summary>
		private void TryFindPossibleLabel(Siemens.Welrator.Safety.Interface.FOM.IFailsafeIdentManager identManagerWrapper, out Siemens.Welrator.Safety.Interface.Common.Idents.IIdentWrapper label, out Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefLocation labelLocation)
		{
			label = null;
			labelLocation = default(Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefLocation);
			System.Collections.IList identsOfNetwork = identManagerWrapper.IdentManager.GetIdentsOfNetwork(m_CompileUnit.RefID);
			if (identsOfNetwork != null)
			{
				foreach (Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.ILabel item in System.Linq.Enumerable.ToList(System.Linq.Enumerable.OfType<Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.ILabel>(identsOfNetwork)))
				{
					System.Collections.Generic.IEnumerable<Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefLocation> locations = item.Locations;
					if (locations.Any(IsLabelDefinitionForThisNet))
					{
						labelLocation = locations.Single(IsLabelDefinitionForThisNet);
						label = m_BlCommonFactory.CreateFailsafeIdent(item);
					}
				}
			}
		}

		/// <summary>
		/// A location counts only if it is a definition and its net id equals this compile unit's
		/// RefID.
		/// </summary>
		private bool IsLabelDefinitionForThisNet(Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefLocation xref)
		{
			if (xref.AccessKind == Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefAccessKind.Definition)
			{
				return xref.NetId == m_CompileUnit.RefID;
			}
			return false;
		}

		/// <summary>
		/// Throws InvalidOperationException when the diagram node was not turned into a built node,
		/// for example because the factory reported no representation for it; HasNode answers the
		/// same question without throwing.
		/// </summary>
		public Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes.IFNode GetFNode(Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.IClassicNode classicNode)
		{
			base.CheckForDisposed();
			if (classicNode == null)
			{
				throw new System.ArgumentNullException("classicNode");
			}
			Resolve();
			CheckForNotContainingNode(classicNode);
			return m_FNodesMap[classicNode];
		}

		private void CheckForNotContainingNode(Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.IClassicNode classicNode)
		{
			if (!HasNode(classicNode))
			{
				throw new System.InvalidOperationException("This net has no classic node = " + classicNode.SrcType);
			}
		}

		public bool HasNode(Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.IClassicNode classicNode)
		{
			base.CheckForDisposed();
			Resolve();
			return m_FNodesMap.ContainsKey(classicNode);
		}

		private void Resolve()
		{
			if (NeedsResolving)
			{
				ResolveFNodes();
			}
		}

		/// <summary>
		/// Map and list are created before the root lookup, so NeedsResolving turns false at once
		/// and the build runs at most once per instance. Each node's own Resolve is called only
		/// after the whole walk, so a node calling GetFNode or HasNode from there finds a complete
		/// map and starts no second build.
		/// </summary>
		private void ResolveFNodes()
		{
			m_FNodesMap = new System.Collections.Generic.Dictionary<Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.IClassicNode, Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes.IFNode>();
			m_FNodes = new System.Collections.Generic.List<Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes.IFNode>();
			if (HasRootNode)
			{
				StartNodeTreeIteration();
				m_FNodes.ForEach(delegate(Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes.IFNode t)
				{
					t.Resolve();
				});
			}
		}

		private void StartNodeTreeIteration()
		{
			IterateNodeTree(m_RootNode, 0);
		}

		/// <summary>
		/// Walk order is sons, then the node, then its right sibling. Sons get the same path
		/// number; moving right past a represented node adds one. Example: X at 0 with sons S1 then
		/// S2, both represented, gives the list S1 (0), S2 (1), X (0); if S1 had no representation,
		/// S2 would also get 0.
		/// </summary>
		private void IterateNodeTree(Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.IClassicNode currentNode, int pathNumber)
		{
			if (currentNode.GateType == Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.GateType.TAB)
			{
				IterateTabGate(currentNode, pathNumber);
			}
			else
			{
				IterateDefaultGate(currentNode, pathNumber);
			}
		}

		/// <summary>
		/// A tab gate needs a non-null FirstSon. The grandchild subtree is walked first, then the
		/// first son and the gate are added before the first son's own walk; that walk revisits the
		/// grandchild subtree, which the map check skips, so the gate comes ahead of the first
		/// son's right siblings in the list.
		/// </summary>
		private void IterateTabGate(Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.IClassicNode currentNode, int pathNumber)
		{
			IterateSon(currentNode.FirstSon.FirstSon, pathNumber);
			TryAddNewFNode(currentNode.FirstSon, pathNumber);
			TryAddNewFNode(currentNode, pathNumber);
			IterateSon(currentNode.FirstSon, pathNumber);
			IterateSonWithPathNumberIncrementation(currentNode, pathNumber);
		}

		private void IterateDefaultGate(Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.IClassicNode currentNode, int pathNumber)
		{
			IterateSon(currentNode.FirstSon, pathNumber);
			TryAddNewFNode(currentNode, pathNumber);
			IterateSonWithPathNumberIncrementation(currentNode, pathNumber);
		}

		private void IterateSonWithPathNumberIncrementation(Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.IClassicNode currentNode, int pathNumber)
		{
			if (currentNode != null)
			{
				IterateSon(currentNode.Right, InrementPathNumberIfNeeded(currentNode, pathNumber));
			}
		}

		/// <summary>
		/// The increment depends on the node being left, not on the sibling being entered.
		/// </summary>
		private int InrementPathNumberIfNeeded(Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.IClassicNode currentNode, int pathNumber)
		{
			if (NodeHasRepresentation(currentNode))
			{
				pathNumber++;
			}
			return pathNumber;
		}

		private void IterateSon(Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.IClassicNode currentNode, int pathNumber)
		{
			if (currentNode != null)
			{
				IterateNodeTree(currentNode, pathNumber);
			}
		}

		private void TryAddNewFNode(Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.IClassicNode node, int pathNumber)
		{
			if (AddingIsNeeded(node))
			{
				AddNewFNode(node, pathNumber);
			}
		}

		/// <summary>
		/// Skips nodes already in the map, which the tab-gate walk reaches twice, and nodes the
		/// factory cannot represent; the map is checked first, so a known node does not go to the
		/// factory again.
		/// </summary>
		private bool AddingIsNeeded(Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.IClassicNode node)
		{
			if (!m_FNodesMap.ContainsKey(node))
			{
				return NodeHasRepresentation(node);
			}
			return false;
		}

		private bool NodeHasRepresentation(Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.IClassicNode node)
		{
			return m_FNodeFactory.HasRepresentation(node);
		}

		/// <summary>
		/// Map and list are both filled here so they stay in step; Dictionary.Add would throw on a
		/// repeated key, which AddingIsNeeded prevents.
		/// </summary>
		private void AddNewFNode(Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.IClassicNode node, int pathNumber)
		{
			Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes.IFNode iFNode = CreateFNodeFromClassicNode(node, pathNumber);
			if (iFNode.ConnectedToMultiRoot)
			{
				m_HasMultiRoot = true;
			}
			if (iFNode.IsOverflowGate)
			{
				m_HasOverflow = true;
			}
			m_FNodesMap.Add(node, iFNode);
			m_FNodes.Add(iFNode);
		}

		private Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes.IFNode CreateFNodeFromClassicNode(Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.IClassicNode node, int pathNumber)
		{
			return m_FNodeFactory.CreateFNode(node, this, pathNumber, m_CoverCache);
		}

		/// <summary>
		/// Frees native temps only when a resolve has stored a root node; clearing m_RootNode keeps
		/// the free from running twice.
		/// </summary>
		protected override void OnDispose()
		{
			DisposeClearListMember(ref m_FNodes);
			if (m_RootNode != null)
			{
				m_CompileUnit.FreeAllocatedNativeTemps(m_RootNode);
				m_RootNode = null;
			}
		}

		public TResult Accept<TData, TResult>(Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes.IFNodeVisitor<TData, TResult> visitor, TData data)
		{
			if (visitor == null)
			{
				throw new System.ArgumentNullException("visitor");
			}
			return visitor.Visit(this, data);
		}

		/// <summary>
		/// Equal when run-time group, display number, parent block and compile unit RefID all
		/// match; GetHashCode combines the same four values, so equal networks hash alike.
		/// </summary>
		public bool Equals(Siemens.Welrator.Safety.Interface.TreeBuilder.IFNet other)
		{
			if (other == null)
			{
				return false;
			}
			if (Runtimegroup.Equals(other.Runtimegroup))
			{
				if (NetworkDisplayNumber.Equals(other.NetworkDisplayNumber) && ParentBlock.Equals(other.ParentBlock))
				{
					return CompileUnitRefId.Equals(other.CompileUnitRefId);
				}
				return false;
			}
			return false;
		}

		public override int GetHashCode()
		{
			return Runtimegroup.GetHashCode() ^ NetworkDisplayNumber.GetHashCode() ^ ParentBlock.GetHashCode() ^ CompileUnitRefId.GetHashCode();
		}

		public override bool Equals(object obj)
		{
			return Equals(obj as Siemens.Welrator.Safety.Interface.TreeBuilder.IFNet);
		}
	}
}
