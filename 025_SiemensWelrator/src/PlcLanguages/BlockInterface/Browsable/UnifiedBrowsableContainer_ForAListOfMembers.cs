/*
 * Keeps a filtered list of browsable wrappers for the direct children of one parent, either a
 * member or a whole view. Update checks whether the relation names are new, then refreshes or
 * refilters the list and applies the sorter. Refresh and FilterChanged both rebuild the list from
 * the parent's current children, keeping only wrappers that the factory creates and the filter
 * accepts. Indexing, counting and enumeration all read that list.
 */
namespace Siemens.Welrator.PlcLanguages.BlockInterface.Browsable
{
	using System;
	using System.Collections;
	using System.Collections.Generic;

	using Siemens.Automation.Basics.Browsing;
	using Siemens.Automation.Basics.Collections.Generic;
	using Siemens.Automation.DomainServices.StructureProvider;
	using Siemens.Automation.ObjectFrame;
	using Siemens.Welrator.Lang.BlockInterface.MemberStructureData;
	using Siemens.Welrator.Lang.Common.BlockInterface.MemberStructureData;
	using Siemens.Welrator.PlcLanguages.BlockInterface.MemberProvider;
	using Siemens.Welrator.PlcLanguages.BlockInterface.StructureProvider;
	using Siemens.Welrator.PlcLanguages.Internal;
	using Siemens.Welrator.PlcLanguages.Toolbox;
	using Siemens.Welrator.PlcLanguages.Toolbox.PEElement;

	/// <summary>
	/// Provides IBrowsableCollection from a wrapped MSDMemberStructureData.IMemberContainer instance.
	/// </summary>
	public abstract class UnifiedBrowsableContainer_ForAListOfMembers : UnifiedBrowsableContainerBase
	{
		#region Private and internal members

		/// <summary>
		/// This list is the only storage for entries; each rebuild clears and refills it rather
		/// than updating it in place.
		/// </summary>
		private readonly PEList<UnifiedBrowsable> m_currentBrowsableMembers = new PEList<UnifiedBrowsable>();

		#endregion //Private and internal members


		#region Implementation of UnifiedBrowsableContainerBase

		internal override IBrowsable this[int index] => FilteredBrowsableMembers[index];

		internal override bool Contains(IBrowsable value)
		{
			if (!(value is UnifiedBrowsable browsableEntry) || FilteredBrowsableMembers == null)
			{
				return false;
			}
			foreach (var contained in FilteredBrowsableMembers)
			{
				if (browsableEntry.Equals(contained))
				{
					return true;
				}
			}
			return false;
		}

		internal override int IndexOf(IBrowsable value)
		{
			if (!(value is UnifiedBrowsable browsableEntry) || FilteredBrowsableMembers == null)
			{
				return -1; //Nothing, to search for
			}

			// Contains first scans the list with Equals, so an entry that is found gets walked
			// twice, while a miss returns -1 after one pass.
			if (!Contains(value))
			{
				return -1; //Nothing, to search in
			}
			for (int idx = 0; idx < FilteredBrowsableMembers.Count; idx++)
			{
				UnifiedBrowsable member = FilteredBrowsableMembers[idx];
				if (browsableEntry.Equals(member))
				{
					return idx;
				}
			}
			return -1; //Nothing found
		}

		internal override int Count => FilteredBrowsableMembers.Count;

		internal override IEnumerator GetEnumerator()
		{
			return FilteredBrowsableMembers.GetEnumerator();
		}

		internal override void FilterChanged(IBrowsingFilter oldFilter, IBrowsingFilter mFilter)
		{
			RebuildFilteredMemberList(mFilter);
		}

		/// <summary>
		/// Reuses the current filter, so a refresh picks up added, removed or changed children
		/// without changing which entries are filtered out.
		/// </summary>
		internal override void Refresh()
		{
			RebuildFilteredMemberList(Filter);
		}
		#endregion

		#region Constructor
		///<summary>
		/// Creates a new empty member container for a parent member.
		///</summary>
		protected UnifiedBrowsableContainer_ForAListOfMembers(
			IMemberStructureDataBase parent)
			: base(parent)
		{
		}
		#endregion //Constructor

		public void Update(string[] relationNames, IBrowsingFilter filter, IBrowsingSorter sorter)
		{
			// A new relation set stores the names and rebuilds the list, through ApplyFilter when
			// a filter is given and through Refresh when it is null; an unchanged set only applies
			// the filter.
			if (IsNewRelation(relationNames))
			{
				RelationNames = relationNames;
				// IUDTWalk2: filter can be null
				if (filter != null)
				{
					ApplyFilter(filter);
				}
				else
				{
					Refresh();
				}
			}
			else
			{
				ApplyFilter(filter);
			}

			// The sorter is applied on every call, whether or not the relation names changed.
			ApplySorter(sorter);
		}

		protected virtual void RebuildFilteredMemberList(IBrowsingFilter newFilter)
		{
			Filter = newFilter;

			FilteredBrowsableMembers.Clear();
			// If the parent has no children, the list stays empty.
			if (!ParentHasChildren) return;

			foreach (IMemberStructureData unifiedMember in Parent.Children)
			{
				// Children for which the factory returns null, such as invalid ones, are skipped
				// rather than added.
				var browsableEntry = UnifiedBrowsable.CreateBrowsableMember(unifiedMember);
				if (browsableEntry != null && FilterMatches(browsableEntry))
				{
					FilteredBrowsableMembers.Add(browsableEntry);
				}
			}
		}


		#region Special (UnifiedBrowsableContainer_ForAListOfMembers specific) fields and members

		protected IList<UnifiedBrowsable> FilteredBrowsableMembers => m_currentBrowsableMembers;

		/// <summary>
		/// Names are compared by position. For example, stored {A} against {A} is not new, but
		/// against {A, B} or {B} it is new; null counts as new only when names were stored.
		/// </summary>
		public bool IsNewRelation(string[] relationNames)
		{
			if (relationNames == null)
			{
				return (RelationNames != null);
			}

			if (RelationNames == null)
			{
				return true;
			}

			if (relationNames.Length != RelationNames.Count)
			{
				return true;
			}

			for (int idx = 0; idx < RelationNames.Count; idx++)
			{
				if (!RelationNames[idx].Equals(relationNames[idx]))
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// The index counts the filtered entries before the match. For example, a match at the
		/// third filtered entry gives 2, and no match gives -1 with a null result.
		/// </summary>
		public override UnifiedBrowsable FindEntryByMemberId(MSDMemberId memberId, out int indexEntry)
		{
			UnifiedBrowsable browsable = null;
			indexEntry = 0;
			foreach (UnifiedBrowsable browsableEntry in FilteredBrowsableMembers)
			{
				if (browsableEntry.Member.MemberId == memberId)
				{
					browsable = browsableEntry;
					break;
				}

				++indexEntry;
			}

			if (browsable == null)
			{
				indexEntry = -1;
			}

			return browsable;
		}

		public override string ToString()
		{
			return "UnifiedBrowsableContainer for MSA=" + Parent?.ToString();
		}
		#endregion
	}

	public sealed class UnifiedBrowsableContainerForView : UnifiedBrowsableContainer_ForAListOfMembers
	{
		public UnifiedBrowsableContainerForView(IMemberStructureDataView wrappedMember)
			: base(wrappedMember)
		{
		}
	}

	public sealed class UnifiedBrowsableContainerForMember : UnifiedBrowsableContainer_ForAListOfMembers
	{
		public UnifiedBrowsableContainerForMember(IMemberStructureData wrappedMember)
			: base(wrappedMember)
		{
		}
	}
}
