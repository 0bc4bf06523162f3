using System.Collections;

namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// A collection that removes several rows at once and gives its objects with the values they are
	/// sorted by.
	/// </summary>
	public interface IHmiObjectCollection2 : IHmiObjectCollection
	{
		/// <summary>Removes the objects of the rows (objects or their handles).</summary>
		void RemoveRange(object[] rowIdents);

		/// <summary>The objects as <see cref="StaticCollectionModelSortedItem"/>s, in the collection's order.</summary>
		IEnumerator GetPropertyEnumerator();
	}
}
