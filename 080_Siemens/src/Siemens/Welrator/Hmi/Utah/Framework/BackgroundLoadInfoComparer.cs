using System.Collections.Generic;

namespace Siemens.Welrator.Hmi.Utah.Framework
{
	/// <summary>
	/// The BackgroundLoadInfoComparer type is used internally to sort background load 
	/// types.
	/// </summary>
	public class BackgroundLoadInfoComparer : IComparer<BackgroundLoadInfo>
	{
		/// <summary>
		/// Standard ctor.
		/// </summary>
		public BackgroundLoadInfoComparer()
		{
		}


		/// <summary>
		/// Compares 2 objects for sorting.
		/// </summary>
		public int Compare(BackgroundLoadInfo x, BackgroundLoadInfo y)
		{
			// Orders only by sortOrder, ascending; equal sortOrder values return 0, so their
			// relative order after a sort is not fixed.
			if (x.sortOrder != y.sortOrder)
			{
				if (x.sortOrder >= y.sortOrder)
				{
					return 1;
				}
				else
				{
					return -1;
				}
			}
			else
			{
				return 0;
			}
		}

	}
}
