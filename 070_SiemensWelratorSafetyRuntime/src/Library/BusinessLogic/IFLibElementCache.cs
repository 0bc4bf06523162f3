/*
 * Cache keyed by TKey whose entries can carry a group ID. A whole group can then be listed for
 * deletion, dropped, or cleared along with everything else.
 */
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Runtime.Library.BusinessLogic
{
	internal interface IFLibElementCache<in TKey>
	{
		void Remove(TKey key);

		bool TryGetValue<T>(TKey key, out T payload);
		void AddWithGroupIDAndMarkForDelete(TKey key, object element, int groupId);
		List<T> GetValuesOfGroupForDelete<T>(int groupID) where T : class;
		void DropElementsOfGroup(int groupID);
		void ClearAll();
	}
}
