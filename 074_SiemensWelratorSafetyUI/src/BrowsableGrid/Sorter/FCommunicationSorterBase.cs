/*
 * Base class for F-communication sorters that serves both the browsing-sorter and the non-generic
 * comparer interfaces through one Compare method. Compare rejects null arguments, puts the
 * empty-row item after every other row, and passes every other pair to the subclass's OnCompare.
 */
using System;
using System.Collections;
using Siemens.Automation.Basics.Browsing;

namespace Siemens.Welrator.Safety.UI.BrowsableGrid.Sorter
{
	internal abstract class FCommunicationSorterBase : IBrowsingSorter, IComparer
	{
		protected abstract int OnCompare(IFCommunicationBrowsable x, IFCommunicationBrowsable y);

		public int Compare(object x, object y)
		{
			if (x == null)
			{
				throw new ArgumentNullException("x");
			}
			if (y == null)
			{
				throw new ArgumentNullException("y");
			}
			// x is checked before y, so when both are empty rows the result is 10 rather than 0.
			// For ordering, only the sign of the result matters.
			if (x is FCommunicationEmptyRowBrowsable)
			{
				return 10;
			}
			if (y is FCommunicationEmptyRowBrowsable)
			{
				return -10;
			}
			// The casts throw InvalidCastException for any object that is neither the empty row
			// nor an IFCommunicationBrowsable.
			return OnCompare((IFCommunicationBrowsable)x, (IFCommunicationBrowsable)y);
		}

		/// <summary>
		/// The browsing sorter's comparison: the same as the comparer's.
		/// </summary>
		public int Compare(IBrowsable x, IBrowsable y)
		{
			return Compare((object)x, (object)y);
		}

		/// <summary>
		/// By default no sort orders are reported; ColumnFCommunicationSorter overrides this.
		/// </summary>
		public virtual SortOrder[] GetSortOrders()
		{
			return new SortOrder[0];
		}

		/// <summary>
		/// Returns this instance rather than a copy, so the clone shares all subclass state, such
		/// as the cached source order of DefaultFCommunicationSorter.
		/// </summary>
		public IBrowsingSorter Clone()
		{
			return this;
		}
	}
}
