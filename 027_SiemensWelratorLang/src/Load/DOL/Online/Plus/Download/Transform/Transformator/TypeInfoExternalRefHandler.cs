// The members of an OMS+ type info are read as block interface members, as part 010 reads them.
using IMember = Siemens.Welrator.PlcLanguages.Public.BlockInterface.IMember;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Siemens.Automation.OMSPlus.Managed;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.Transformator
{
	/// <summary>
	/// Collects the reference graph between structure type infos and orders RIDs by weight, so that
	/// referenced types come first.
	/// </summary>
	internal class TypeInfoExternalRefHandler : IComparer<uint>
	{
		protected Dictionary<uint, TypeInfoNode> m_TypeInfoNodes = new Dictionary<uint, TypeInfoNode>();

		/// <summary>
		/// Can be called once per configured type. Nodes are shared by RID, so a type that is
		/// reached again, directly or as a nested member, reuses its existing node.
		/// </summary>
		internal void ScanTypeInfoReferences(Object configuredType)
		{
			TypeInfoNode typeInfoNode;
			if (m_TypeInfoNodes.ContainsKey(configuredType.RID.RID))
			{
				typeInfoNode = m_TypeInfoNodes[configuredType.RID.RID];
			}
			else
			{
				typeInfoNode = new TypeInfoNode(configuredType.RID.RID);
				m_TypeInfoNodes.Add(configuredType.RID.RID, typeInfoNode);
			}

			using (TypeInfo typeInfo = new TypeInfo())
			{
				typeInfo.SetObject(configuredType);

				IEnumerable<IMember> members = typeInfo.GetMembers<IMember>();
				foreach (IMember member in members)
				{
					// Navigate only for below member types
					uint ridOfNestedTypeInfo = 0;
					IStructureRef structureRef = member as IStructureRef;
					IArrayOfStructure arrayOfStructureRef = member as IArrayOfStructure;
					// Only structure references and arrays of structures add edges. Other members
					// are skipped.
					if (structureRef != null || arrayOfStructureRef != null)
					{
						if (structureRef != null)
						{
							ridOfNestedTypeInfo = structureRef.RidOfNestedTypeInfo;
						}

						if (arrayOfStructureRef != null)
						{
							ridOfNestedTypeInfo = arrayOfStructureRef.RidOfNestedTypeInfo;
						}

						// Search current nested type info rid in dictionary
						TypeInfoNode nestedTypeInfoNode;
						if (m_TypeInfoNodes.ContainsKey(ridOfNestedTypeInfo))
						{
							nestedTypeInfoNode = m_TypeInfoNodes[ridOfNestedTypeInfo];
						}
						else
						{
							nestedTypeInfoNode = new TypeInfoNode(ridOfNestedTypeInfo);
							m_TypeInfoNodes.Add(ridOfNestedTypeInfo, nestedTypeInfoNode);
						}

						// The guards keep each edge unique even when several members point at the
						// same nested type.
						if (!typeInfoNode.References.ContainsKey(ridOfNestedTypeInfo))
						{
							typeInfoNode.References.Add(ridOfNestedTypeInfo, nestedTypeInfoNode);
						}

						// Link referrer here for back tracking
						if (!nestedTypeInfoNode.Referrer.ContainsKey(configuredType.RID.RID))
						{
							nestedTypeInfoNode.Referrer.Add(configuredType.RID.RID, typeInfoNode);
						}
					}
				}
			}
		}

		/// <summary>
		/// Sorts list of type info rids by weighting, so that referenced type infos
		/// come before the type infos referring to them.
		/// </summary>
		/// <param name="typeInfoRIDs">List of typeinfo rids</param>
		internal void SortByReferencedRIDs(List<uint> typeInfoRIDs)
		{
			// Weights must be set before sorting, because the comparer reads them. Leaves get
			// weight 1, and each referrer gets at least one more than what it references.
			ApplyTypeInfoWeight();
			typeInfoRIDs.Sort(this);
		}

		/// <summary>
		/// Seeding only the leaves pushes each weight up through the referrers. Nodes that are not
		/// reachable from any leaf, such as those in a cycle, keep weight 0.
		/// </summary>
		private void ApplyTypeInfoWeight()
		{
			IEnumerable<TypeInfoNode> typeInfoNodesWithoutReferences = m_TypeInfoNodes.Values.Where(typeInfoNode => typeInfoNode.References.Count == 0);

			// Apply innermost typeinfo elements with weight 1
			foreach (TypeInfoNode typeInfoNode in typeInfoNodesWithoutReferences)
			{
				typeInfoNode.Weight = 1;
			}
		}

		#region Debugging helper
		/// <summary>
		/// Directed Graph of type infos
		/// </summary>
		/// <returns>Returns directed graph of type infos and references to other type infos in GraphViz format</returns>
		public override string ToString()
		{
			StringBuilder stringBuilder = new StringBuilder();

			stringBuilder.AppendLine("digraph {");
			foreach (TypeInfoNode typeInfoNode in m_TypeInfoNodes.Values)
			{
				foreach (TypeInfoNode typeInfoNodeRefs in typeInfoNode.References.Values)
				{
					stringBuilder.AppendFormat("  \"0x{0:X8}\" -> \"0x{1:X8}\"", typeInfoNode.Rid, typeInfoNodeRefs.Rid);
					stringBuilder.AppendLine();
				}
			}
			stringBuilder.AppendLine("}");

			return stringBuilder.ToString();
		}
		#endregion

		#region IComparer<uint> members

		/// <summary>
		/// An RID that is unknown to the graph compares as equal to everything. Such RIDs therefore
		/// get no defined position.
		/// </summary>
		int IComparer<uint>.Compare(uint x, uint y)
		{
			if (!m_TypeInfoNodes.TryGetValue(x, out TypeInfoNode xTypeInfoNode))
			{
				return 0;
			}

			if (!m_TypeInfoNodes.TryGetValue(y, out TypeInfoNode yTypeInfoNode))
			{
				return 0;
			}

			// Lower weight sorts first, for example a leaf (1) comes before its referrer (2).
			// Weights are small, so the subtraction does not overflow.
			return xTypeInfoNode.Weight - yTypeInfoNode.Weight;
		}

		#endregion
	}
}
