using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics.Browsing;

namespace Siemens.TechTrace.Editor.Common.Browsing
{
	/// <summary>
	/// The sorting of BrowsableCollection.
	/// </summary>
	internal partial class BrowsableCollection
	{
		/// <summary>
		/// Sorts the shown elements with the sorter, keeping equal ones in their order; true when the
		/// order changed.
		/// </summary>
		private bool Sort()
		{
			if (m_Sorter == null || m_FilteredList.Count < 2)
			{
				return false;
			}

			var sorted = m_FilteredList.OrderBy(b => b, Comparer<IBrowsable>.Create(m_Sorter.Compare)).ToList();
			if (sorted.SequenceEqual(m_FilteredList))
			{
				return false;
			}

			m_FilteredList.Clear();
			m_FilteredList.AddRange(sorted);
			return true;
		}
	}
}
