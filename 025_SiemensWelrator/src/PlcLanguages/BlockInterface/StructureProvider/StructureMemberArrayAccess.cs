namespace Siemens.Welrator.PlcLanguages.BlockInterface.StructureProvider
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using Siemens.Automation.DomainServices.StructureProvider.TypeSystem;
	using Siemens.Welrator.Lang.BlockInterface.MemberStructureData;

	/// <summary>
	/// The members of a structured data type as the type system sees them: the structure items of
	/// the children of the member (or view) that has the type, made anew on each read.
	/// </summary>
	internal sealed class StructureMemberArrayAccess : IReadOnlyList<IStructMember>
	{
		private readonly StructureItemArrayAccess m_Items;

		public StructureMemberArrayAccess(IMemberStructureDataBase item)
		{
			m_Items = new StructureItemArrayAccess(item ?? throw new ArgumentNullException(nameof(item)));
		}

		public int Count => m_Items.Count;

		public IStructMember this[int index] => (IStructMember)m_Items[index];

		public IEnumerator<IStructMember> GetEnumerator()
		{
			foreach (var item in m_Items)
			{
				yield return (IStructMember)item;
			}
		}

		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
	}
}
