using System;
using System.Collections;


namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// Reads a manager's objects through a member selector: how many match, where one stands,
	/// their ids and the objects themselves.
	/// </summary>
	public interface IHmiObjectManagerDataAccess
	{
		int GetObjectCount(IHmiObjectMemberSelector selector);
		int IndexOfObject(IHmiObjectMemberSelector selector, Guid id);
		IList LoadIds(int start, int count, IHmiObjectMemberSelector selector, bool sorted);
		IList GetObjects(IHmiObjectMemberSelector selector, IList ids, int start, int count, bool load, bool sorted);
		IList LoadObjects(int startIndex, int count, IHmiObjectMemberSelector memberSelector, bool returnBase, bool sorted, bool storeToResultsCache);
		IList GetSystemFolders(IHmiObject hmiObject);
		IHmiObject CreateHmiObject(HmiObjectHandle parent, string name, IDictionary initData);
	}
}
