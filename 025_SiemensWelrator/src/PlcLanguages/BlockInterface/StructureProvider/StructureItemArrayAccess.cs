namespace Siemens.Welrator.PlcLanguages.BlockInterface.StructureProvider
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using Siemens.Automation.DomainServices.StructureProvider;
	using Siemens.Welrator.Lang.BlockInterface.MemberStructureData;

	/// <summary>
	/// The children of a member (or view) as structure items: each read makes the structure item of
	/// the child at that position anew, so the list follows the member's current children.
	/// </summary>
	internal sealed class StructureItemArrayAccess : IReadOnlyList<IStructureItem>
	{
		private readonly IMemberStructureDataBase m_Item;

		public StructureItemArrayAccess(IMemberStructureDataBase item)
		{
			m_Item = item ?? throw new ArgumentNullException(nameof(item));
		}

		public int Count => m_Item.Children?.Count ?? 0;

		public IStructureItem this[int index]
		{
			get
			{
				if (index < 0 || index >= Count)
				{
					throw new ArgumentOutOfRangeException(nameof(index));
				}
				return UnifiedStructureItemBase.CreateStructureItem(m_Item.Children[index]);
			}
		}

		public IEnumerator<IStructureItem> GetEnumerator()
		{
			int count = Count;
			for (int index = 0; index < count; index++)
			{
				yield return this[index];
			}
		}

		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
	}
}
