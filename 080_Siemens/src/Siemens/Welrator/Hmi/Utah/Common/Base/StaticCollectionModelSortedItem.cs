using System;

namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// An object of a sorted collection: its id and the value of the property it is sorted by.
	/// </summary>
	public class StaticCollectionModelSortedItem
	{
		public StaticCollectionModelSortedItem(Guid originalGuid, object sorterPropertyValue)
		{
			this.OriginalGuid = originalGuid;
			this.SorterPropertyValue = sorterPropertyValue;
		}

		public Guid OriginalGuid { get; }

		public object SorterPropertyValue { get; }
	}
}
