namespace Siemens.Welrator.PlcLanguages.BlockInterface.Browsable
{
	using System;
	using System.Linq;

	using Siemens.Automation.Basics.Browsing;
	using Siemens.Welrator.Lang.BlockInterface.MemberStructureData;

	/// <summary>
	/// Browsable of a whole block interface: the container of its top-level members. Like UnifiedBrowsable it takes one
	/// relation name at a time; its members come from one container that is built again only for another relation.
	/// </summary>
	internal sealed class UnifiedBrowsableRoot : IBrowsable
	{
		private readonly IMemberStructureDataView m_View;
		private UnifiedBrowsableContainer_ForAListOfMembers m_Members;

		public UnifiedBrowsableRoot(IMemberStructureDataView view)
		{
			m_View = view ?? throw new ArgumentNullException(nameof(view));
		}

		bool IBrowsable.IsLink => false;

		bool IBrowsable.SupportsMultiRelationQuery => false;

		bool IBrowsable.IsDeleted => m_View.IsDisposed;

		public IBrowsableTypeInfo GetBrowsableType()
		{
			return BrowsableMemberContainerTypeInfo.Instance;
		}

		public IBrowsableCollection GetRelatedObjects(
			string[] relationNames,
			IBrowsingFilter filter,
			IBrowsingSorter sorter,
			string[] preloadAttributes,
			BrowsableCollectionBehavior collectionBehavior)
		{
			if (relationNames == null) { throw new ArgumentNullException(nameof(relationNames)); }
			if (relationNames.Length != 1)
			{
				throw new ArgumentException(
					"Only one collection can be returned, so implementation can only take one relation name.",
					nameof(relationNames));
			}

			if (!relationNames.Contains(UnifiedBrowsable.s_Members))
			{
				return null;
			}

			if (m_Members == null || !m_Members.IsNewRelation(relationNames))
			{
				m_Members = new UnifiedBrowsableContainerForView(m_View);
			}
			m_Members.Update(relationNames, filter, sorter);
			return m_Members;
		}
	}
}
