using System.Collections;
using System.Collections.Generic;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion.Framework.Parser
{
	/// <summary>
	/// Implements a data class that holds information about parts.
	/// </summary>
	internal class PartList : IEnumerable<Part>
	{
		/// <summary>
		/// The internal list.
		/// </summary>
		private readonly List<Part> m_List;

		/// <summary>
		/// Gets the number of elements in this class.
		/// </summary>
		/// <returns>An integer value indicating the total number of elements.</returns>
		public int Count
		{
			get { return m_List.Count; }
		}

		/// <summary>
		/// Returns an element at the specified index (absolute, leftmost element is <code>0</code>).
		/// </summary>
		/// <param name="index">The (absolute) index into this instance.</param>
		/// <returns>A <see cref="Part" /> instance (part element).</returns>
		public Part this[int index]
		{
			get { return m_List[index]; }
		}

		/// <summary>
		/// Gets the first element of the part list or <code>null</code> if the instance is empty.
		/// </summary>
		/// <returns>A <see cref="Part" /> instance (part element) or <code>null</code> if the instance is empty.</returns>
		public Part First
		{
			get
			{
				if (m_List.Count > 0)
				{
					return m_List[0];
				}

				return null;
			}
		}

		/// <summary>
		/// Gets the last element of the part list or <code>null</code> if the instance is empty.
		/// </summary>
		/// <returns>A <see cref="Part" /> instance (part element) or <code>null</code> if the instance is empty.</returns>
		public Part Last
		{
			get
			{
				if (m_List.Count > 0)
				{
					return m_List[m_List.Count - 1];
				}

				return null;
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PartList" /> class.
		/// </summary>
		/// <param name="list">The list.</param>
		public PartList(IEnumerable<Part> list)
		{
			// The sequence is copied, so later changes to the caller's list do not affect this
			// instance.
			m_List = new List<Part>(list);
		}

		/// <summary>
		/// Returns an enumerator that iterates through the collection.
		/// </summary>
		/// <returns>A <see cref="T:System.Collections.Generic.IEnumerator`1" /> that can be used to iterate through the collection.</returns>
		public IEnumerator<Part> GetEnumerator()
		{
			return m_List.GetEnumerator();
		}

		/// <summary>
		/// Returns an enumerator that iterates through a collection.
		/// </summary>
		/// <returns>An <see cref="T:System.Collections.IEnumerator"></see> object that can be used to iterate through the collection.</returns>
		IEnumerator IEnumerable.GetEnumerator()
		{
			return this.GetEnumerator();
		}
	}
}
