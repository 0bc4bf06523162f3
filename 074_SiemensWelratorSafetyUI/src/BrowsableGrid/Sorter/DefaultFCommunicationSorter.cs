/*
 * Orders F-communication rows by the position of their communication in the CPU's FCommunications
 * sequence. The position map is built on the first comparison and reused until
 * InvalidateSourceOrder clears it, so callers must invalidate after the CPU's list changes.
 * Communications missing from the map get int.MaxValue and sort after every listed one.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics.Browsing;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.UI.BrowsableGrid.Sorter
{
	internal class DefaultFCommunicationSorter : FCommunicationSorterBase
	{
		private readonly IFCpu m_FCpu;

		/// <summary>
		/// Null before the first comparison and after each invalidation; ApplySortOrder fills it
		/// again when needed.
		/// </summary>
		private IDictionary<IFCommunication, int> m_SortOrder;

		public DefaultFCommunicationSorter(IFCpu fCpu)
		{
			if (fCpu == null)
			{
				throw new ArgumentNullException("fCpu");
			}
			m_FCpu = fCpu;
		}

		public void InvalidateSourceOrder()
		{
			m_SortOrder = null;
		}

		protected override int OnCompare(IFCommunicationBrowsable x, IFCommunicationBrowsable y)
		{
			if (x == null)
			{
				throw new ArgumentNullException("x");
			}
			if (y == null)
			{
				throw new ArgumentNullException("y");
			}
			ApplySortOrder();
			return GetObjectFrameBasedIndex(x.FCommunication).CompareTo(GetObjectFrameBasedIndex(y.FCommunication));
		}

		private int GetObjectFrameBasedIndex(IFCommunication fCommunication)
		{
			// Example: with three listed communications at 0, 1 and 2, an unlisted one gets
			// int.MaxValue and sorts after all three, while two unlisted ones compare equal.
			if (!m_SortOrder.TryGetValue(fCommunication, out var value))
			{
				return int.MaxValue;
			}
			return value;
		}

		private void ApplySortOrder()
		{
			if (m_SortOrder == null)
			{
				m_SortOrder = new Dictionary<IFCommunication, int>();
				int index = 0;
				foreach (IFCommunication fCommunication in m_FCpu.FCommunications)
				{
					// Dictionary.Add throws ArgumentException if the sequence yields the same
					// communication twice.
					m_SortOrder.Add(fCommunication, index++);
				}
			}
		}
	}
}
