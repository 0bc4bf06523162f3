using System;
using System.Collections;

namespace Siemens.Welrator.Hmi.Utah.Common.Base.DataAccess
{
	/// <summary>
	/// The data access's pages of objects, and what it hands to its manager (the controller): the
	/// system folders and the creation of objects.
	/// </summary>
	public partial class HmiDataAccess
	{
		/// <summary>A page of the objects the selector chooses (all of them where count is 0 or less).</summary>
		public IList LoadObjects(int startIndex, int count, IHmiObjectMemberSelector memberSelector, bool returnBase, bool sorted, bool storeToResultsCache)
		{
			return this.GetObjects(memberSelector, null, startIndex, count, true, sorted);
		}

		public IList GetSystemFolders(IHmiObject hmiObject)
		{
			return (this.controller as IHmiObjectManagerDataAccess)?.GetSystemFolders(hmiObject) ?? new ArrayList();
		}

		public IHmiObject CreateHmiObject(HmiObjectHandle parent, string name, IDictionary initData)
		{
			return (this.controller as IHmiObjectManagerDataAccess)?.CreateHmiObject(parent, name, initData);
		}
	}
}
