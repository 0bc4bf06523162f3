using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics.Collections;
using Siemens.Welrator.Lang.BlockInterface.MemberStructureData;
using Siemens.Welrator.Lang.Common.BlockInterface;
using Siemens.Welrator.Lang.IPI.BL._Implementation.IpiMemberAccess;
using Siemens.Welrator.PlcLanguages.BlockInterface.Ipi;
using Siemens.Welrator.PlcLanguages.BlockInterface.StructureProvider;

namespace Siemens.Welrator.Lang.IPI.BL.MemberStructureData
{
	/// <summary>
	/// This is a special case of the <see cref="MemberStructureDataContainerUsingIPIMemberBase"/>.
	/// In this case all children of the value comes from the parent.
	/// Only the type data is computed (from the parents type data) and
	/// fulfils the array properties.
	/// </summary>
	internal sealed class ArrayMemberStructureDataContainerUsingIPIMember : MemberStructureDataContainerUsingIPIMemberBase, IEnumerable
	{
		/// <summary>
		/// Owner data built from the array member itself; element counts, type data and children
		/// all come from it.
		/// </summary>
		public readonly IMemberStructureData m_Owner;

		public ArrayMemberStructureDataContainerUsingIPIMember( IpiMember owner, MsdViewElements viewElements )
			: base(owner, viewElements)
		{
			m_Owner = MemberStructureDataUsingIPIMember.Create(owner, viewElements);
		}

		public override IMemberStructureData FindByAccessPathPart(AccessPathPart newPathPart)
		{
			// ignore the search
			return null;
		}

		internal sealed class ArrayEnumerator : IEnumerator<IMemberStructureData>
		{
			readonly IpiMember m_Parent;
			int[] m_CurrentIndices;
			readonly List<ArrayDimension> m_Dims;
			private readonly MsdViewElements m_MsdViewElements;

			public IMemberStructureData Current
            {
                get
                {
	                // Maps the per-dimension indices to a flat child index. For example, [1..2,
	                // 0..2] at indices (2,1) gives child 4.
	                var childIpiMember = m_Parent.Children[(int)ArrayIpiMemberContainer.MakeAbsoluteIndex(m_Parent, m_CurrentIndices)];
	                return MemberStructureDataUsingIPIMember.Create(childIpiMember, m_MsdViewElements);
                }
            }

			/// <summary>
			/// The dimensions are copied once; MoveNext relies on their bounds staying fixed during
			/// enumeration.
			/// </summary>
			public ArrayEnumerator(IpiMember parent, MsdViewElements msdViewElements)
			{
				if (!parent.TypeData.IsArray)
					throw new ArgumentException("parent is not an array" + parent);

				m_Parent = parent;
				m_Dims = m_Parent.TypeData.ArrayDimensions.ToList();
				m_MsdViewElements = msdViewElements;

				Reset();
			}

			public void Dispose() {}
			object System.Collections.IEnumerator.Current { get { return Current; } }

			public bool MoveNext()
            {
                // The first MoveNext positions on the lower bound of every dimension and always
                // returns true, even for an array that has no elements.
                if (m_CurrentIndices == null)
                {
                    m_CurrentIndices = new int[m_Parent.TypeData.ArrayDimensions.Count()];

                    int counter = 0;
                    foreach (var dim in m_Parent.TypeData.ArrayDimensions)
                        m_CurrentIndices[counter++] = dim.LowerBound;

                    return true;
                }
				
                // Index erhöhen
				m_CurrentIndices[m_CurrentIndices.Length - 1]++;

				// Dimensionen abgelaufen?
				for (int i = m_Dims.Count - 1; i >= 0; i--)
				{
					if (m_CurrentIndices[i] <= m_Dims[i].UpperBound)
						break;
					
					// alle bisherigen Dimensionen sind durchlaufen -> eine Dimension höher gehen
					m_CurrentIndices[i] = m_Dims[i].LowerBound;

					// A carry out of the first dimension means every element has been visited.
					if (i == 0)
						return false;

					m_CurrentIndices[i - 1]++;
				}
				
                return true;
            }

			public void Reset()
			{
				// Null marks the position before the first element, so the next MoveNext starts
				// from the lower bounds again.
				m_CurrentIndices = null;
			}

		}

		public override IEnumerator<IMemberStructureData> GetEnumerator()
		{
            return new ArrayEnumerator(((MemberStructureDataUsingIPIMember)m_Owner).Member, MsdViewElements);
		}

		/// <summary>
		/// Returns the count of sub elements.
		/// </summary>
		public override int Count
		{
			get { return m_Owner.TypeData.Count; }
		}

		/// <summary>
		/// Returns the type data.
		/// </summary>
		public override IUnifiedTypeData TypeData
        {
            get { return m_Owner.TypeData; }
        }

		/// <summary>
		/// Returns the sub member at the specified index.
		/// </summary>
		/// <param name="index"></param>
		/// <returns></returns>
		public override IMemberStructureData this[ int index ]
		{
			get
			{
				var ipiMember = ((MemberStructureDataUsingIPIMember)m_Owner).Member;
				return MemberStructureDataUsingIPIMember.Create(ipiMember.Children[index], MsdViewElements);
			}
		}

		/// <summary>
		/// Determines whether the <see cref="MemberStructureDataContainerUsingIPIMemberBase"/> contains a specific value.
		/// </summary>
		/// <returns>
		/// true if <paramref name="member"/> source belongs to one of these containers.
		/// </returns>
		public override bool Contains( IMemberStructureData member )
		{
			var localMember = member as MemberStructureDataUsingIPIMember;
			if (localMember == null) return false;

			var arrayMember = localMember.Member as IpiArrayMember;
			if (arrayMember == null) return false;

			var parendMember = ((MemberStructureDataUsingIPIMember)m_Owner).Member;
			var container = parendMember.Children as ArrayIpiMemberContainer;
			// Only array children containers are expected here; any other container type is
			// treated as an error instead of returning false.
			if (container == null) throw new ArgumentException("unexpected children container type: " + member);
			return container.Contains(arrayMember);
		}

		/// <summary>
		/// Returns the index of the input member or -1 if it is not a member of this instance.
		/// </summary>
		public override int IndexOf( IMemberStructureData member )
		{
			var localMember = member as MemberStructureDataUsingIPIMember;
			if (localMember == null) return -1;

			var arrayMember = localMember.Member as IpiArrayMember;
			if (arrayMember == null) return -1;

			var parentMember = ((MemberStructureDataUsingIPIMember)m_Owner).Member;
			var container = parentMember.Children as ArrayIpiMemberContainer;
			if (container == null) throw new ArgumentException("unexpected children container type: " + member);
			return container.IndexOf(arrayMember);
		}

		IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
	}
}
