/*
 * Stands in for a network of a block whose IsPlainCodeBlockUserKnowHowProtectedAndLocked flag is
 * set, where no diagram tree is walked. Its nodes come from the parent block's call references
 * instead: on the first read, each reference yields one creation attempt per cross-reference
 * location, made through the node factory. Module and communication usage are taken from the
 * supplied global accesses rather than from the nodes, and both results are cached. Diagram
 * lookups, labels, overflow and multi-root are answered with fixed values or exceptions.
 */
using System.Linq;
using Siemens.Automation.Basics.Extensions;

namespace Siemens.Welrator.Safety.Compiler.TreeBuilder.KopFup.Entities
{
	internal class KhpFNet : Siemens.Welrator.Safety.Interface.TreeBuilder.IFNet, System.IEquatable<Siemens.Welrator.Safety.Interface.TreeBuilder.IFNet>, Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes.IFNodeVisitable
	{
		private readonly Siemens.Welrator.Safety.Compiler.TreeBuilder.KopFup.Factories.IKopFupNodeFactory m_KopFupNodeFactory;

		private readonly Siemens.Welrator.Safety.Interface.TreeBuilder.IPlainGlobalAccesses m_PlainGlobalAccesses;

		/// <summary>
		/// Null until FNodes is first read; then holds only the nodes the factory agreed to create.
		/// </summary>
		private System.Collections.Generic.List<Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes.IFNode> m_KhpFNodes;

		private Siemens.Welrator.Safety.Interface.Compiler.Plus.FailsafeMake.Entities.IFModules m_UsedFModules;

		private System.Collections.Generic.IEnumerable<Siemens.Welrator.Safety.Interface.FOM.IFCommunication> m_UsedFCommunications;

		/// <summary>
		/// Built once from the parent block's BlockCall4 references, in the order UsedReferences
		/// returns them; there is no disposed check and no separate resolve step here.
		/// </summary>
		public System.Collections.Generic.IEnumerable<Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes.IFNode> FNodes
		{
			get
			{
				if (m_KhpFNodes == null)
				{
					m_KhpFNodes = new System.Collections.Generic.List<Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes.IFNode>();
					foreach (Siemens.Welrator.Safety.Interface.FOM.IFBlockReference item in ParentBlock.FBlock.UsedReferences(Siemens.Welrator.Safety.Interface.FOM.BlockReferenceType.BlockCall4, false))
					{
						AddNodesForReference(item);
					}
				}
				return m_KhpFNodes;
			}
		}

		public bool HasOverflow => false;

		public bool HasMultiRoot => false;

		public Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions.IFPlainSourceBlock ParentBlock => ParentContentBlock.FPlainSourceBlock;

		public Siemens.Welrator.Safety.Interface.TreeBuilder.IPlainSourceBlockContent ParentContentBlock
		{
			get;
		}

		/// <summary>
		/// Fixed at 0 since no compile unit is held; Equals below leaves it out.
		/// </summary>
		public int CompileUnitRefId => 0;

		public bool StartsWithLabel => false;

		public Siemens.Welrator.Safety.Interface.Common.Idents.IIdentWrapper Label => throw new System.InvalidOperationException("KhpFNode has no label!");

		public Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefLocation LabelLocation => throw new System.InvalidOperationException("KhpFNode has no label location!");

		/// <summary>
		/// Combines modules from periphery accesses with the cover module of every accessed block
		/// whose extension is a driver instance; Distinct drops repeats before they go into a fresh
		/// FModules, and the result is cached.
		/// </summary>
		public Siemens.Welrator.Safety.Interface.Compiler.Plus.FailsafeMake.Entities.IFModules UsedFModules
		{
			get
			{
				if (m_UsedFModules == null)
				{
					System.Collections.Generic.IEnumerable<Siemens.Welrator.Safety.Interface.FOM.IFModule> ids = m_PlainGlobalAccesses.PeripheryAccesses.SelectMany((Siemens.Welrator.Safety.Interface.TreeBuilder.IPeripheryAccess t) => t.UsedModules).Concat(m_PlainGlobalAccesses.BlockAccesses.Where((Siemens.Welrator.Safety.Interface.TreeBuilder.IBlockAccess t) => t.AccessedMember.HasBlock).Select((Siemens.Welrator.Safety.Interface.TreeBuilder.IBlockAccess t) => t.AccessedMember.Block).OfType<Siemens.Welrator.Safety.Interface.FOM.IFBlock>().Select((Siemens.Welrator.Safety.Interface.FOM.IFBlock t) => t.FBlockExtension)
						.OfType<Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions.IDriverInstance>()
						.Select((Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions.IDriverInstance t) => t.GetDriverConceptInstance<Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER.IDriverCoverInstance>().Module.Module))
						.Distinct();
					m_UsedFModules = new Siemens.Welrator.Safety.Interface.Compiler.Plus.FailsafeMake.Entities.FModules();
					ids.ForEach(delegate(Siemens.Welrator.Safety.Interface.FOM.IFModule t)
					{
						m_UsedFModules.Add(t);
					});
				}
				return m_UsedFModules;
			}
		}

		/// <summary>
		/// The first read stores the value from the global accesses, and later reads return that
		/// stored reference.
		/// </summary>
		public System.Collections.Generic.IEnumerable<Siemens.Welrator.Safety.Interface.FOM.IFCommunication> UsedFCommunications => m_UsedFCommunications ?? (m_UsedFCommunications = m_PlainGlobalAccesses.UsedFCommunications);

		public int NetworkDisplayNumber
		{
			get;
		}

		public Siemens.Welrator.Safety.Interface.FOM.IFRuntimegroup Runtimegroup
		{
			get;
		}

		/// <summary>
		/// plainGlobalAccesses must be non-null before UsedFModules or UsedFCommunications is read,
		/// since both dereference it; the constructor rejects null for the other three references
		/// and any parent block whose IsPlainCodeBlockUserKnowHowProtectedAndLocked is false.
		/// </summary>
		public KhpFNet(Siemens.Welrator.Safety.Interface.FOM.IFRuntimegroup fRuntimegroup, Siemens.Welrator.Safety.Interface.TreeBuilder.IPlainSourceBlockContent parentContent, Siemens.Welrator.Safety.Compiler.TreeBuilder.KopFup.Factories.IKopFupNodeFactory kopFupNodeFactory, int networkDisplayNumber, Siemens.Welrator.Safety.Interface.TreeBuilder.IPlainGlobalAccesses plainGlobalAccesses)
		{
			if (fRuntimegroup == null)
			{
				throw new System.ArgumentNullException("fRuntimegroup");
			}
			if (parentContent == null)
			{
				throw new System.ArgumentNullException("parentContent");
			}
			if (kopFupNodeFactory == null)
			{
				throw new System.ArgumentNullException("kopFupNodeFactory");
			}
			if (!parentContent.FPlainSourceBlock.IsPlainCodeBlockUserKnowHowProtectedAndLocked)
			{
				throw new System.ArgumentException("KhpFNet can only be created for user protected f-blocks.", "parentContent");
			}
			ParentContentBlock = parentContent;
			Runtimegroup = fRuntimegroup;
			m_KopFupNodeFactory = kopFupNodeFactory;
			m_PlainGlobalAccesses = plainGlobalAccesses;
			NetworkDisplayNumber = networkDisplayNumber;
		}

		public TResult Accept<TData, TResult>(Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes.IFNodeVisitor<TData, TResult> visitor, TData data)
		{
			if (visitor == null)
			{
				throw new System.ArgumentNullException("visitor");
			}
			return visitor.Visit(this, data);
		}

		public Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes.IFNode GetFNode(Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.IClassicNode classicNode)
		{
			throw new System.InvalidOperationException("KhpFNode has no classic node!");
		}

		public bool HasNode(Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.IClassicNode classicNode)
		{
			return false;
		}

		/// <summary>
		/// Matches run-time group, display number and parent block; CompileUnitRefId is left out as
		/// it is always 0 here, and GetHashCode uses the same three values.
		/// </summary>
		public bool Equals(Siemens.Welrator.Safety.Interface.TreeBuilder.IFNet other)
		{
			if (other == null)
			{
				return false;
			}
			if (Runtimegroup.Equals(other.Runtimegroup))
			{
				if (NetworkDisplayNumber.Equals(other.NetworkDisplayNumber))
				{
					return ParentBlock.Equals(other.ParentBlock);
				}
				return false;
			}
			return false;
		}

		public override int GetHashCode()
		{
			return Runtimegroup.GetHashCode() ^ NetworkDisplayNumber.GetHashCode() ^ ParentBlock.GetHashCode();
		}

		public override bool Equals(object obj)
		{
			return Equals(obj as Siemens.Welrator.Safety.Interface.TreeBuilder.IFNet);
		}

		/// <summary>
		/// A reference with no cross-reference locations gets a default location added to the list
		/// returned by XRefLocations, so one creation attempt is still made; with n locations, n
		/// attempts are made.
		/// </summary>
		private void AddNodesForReference(Siemens.Welrator.Safety.Interface.FOM.IFBlockReference blockReference)
		{
			System.Collections.Generic.IList<Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefLocation> xRefLocations = blockReference.Ident.XRefLocations;
			if (xRefLocations.Count == 0)
			{
				xRefLocations.Add(default(Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefLocation));
			}
			foreach (Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefLocation item in xRefLocations)
			{
				AddKhpCallNode(blockReference, item);
			}
		}

		/// <summary>
		/// A false result from TryCreateKhpFNode drops that call without error, so FNodes can hold
		/// fewer entries than there were locations.
		/// </summary>
		private void AddKhpCallNode(Siemens.Welrator.Safety.Interface.FOM.IFBlockReference blockReference, Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefLocation identXRefLocation)
		{
			if (m_KopFupNodeFactory.TryCreateKhpFNode(this, blockReference, identXRefLocation, out Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes.IFNode kHPNode))
			{
				m_KhpFNodes.Add(kHPNode);
			}
		}
	}
}
