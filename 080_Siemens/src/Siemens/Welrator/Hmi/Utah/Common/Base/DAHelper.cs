using System;
using System.Collections;
using System.Linq;

namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// Loads through a manager's data access (the manager or its data access is given): the objects, ids or handles a member selector chooses
	/// (sorted as it says, at most count of them), and the children of container objects.
	/// </summary>
	public static class DAHelper
	{
		public static IList LoadObjects(object dataAccess, IHmiObjectMemberSelector selector)
		{
			return LoadObjects(dataAccess, selector, int.MaxValue, false);
		}

		public static IList LoadObjects(object dataAccess, IHmiObjectMemberSelector selector, bool returnBase)
		{
			return LoadObjects(dataAccess, selector, int.MaxValue, returnBase);
		}

		public static IList LoadObjects(object dataAccess, IHmiObjectMemberSelector selector, int count)
		{
			return LoadObjects(dataAccess, selector, count, false);
		}

		/// <summary>The objects (their base objects where returnBase); empty without a data access.</summary>
		public static IList LoadObjects(object dataAccess, IHmiObjectMemberSelector selector, int count, bool returnBase)
		{
			ArrayList result = new ArrayList();
			IHmiObjectManagerDataAccess access = dataAccess as IHmiObjectManagerDataAccess;
			if (access == null)
			{
				return result;
			}
			IList ids = access.LoadIds(0, count <= 0 ? int.MaxValue : count, selector, true) ?? new ArrayList();
			IList objects = access.GetObjects(selector, ids, 0, ids.Count, true, true) ?? new ArrayList();
			foreach (object o in objects)
			{
				IHmiObject hmiObject = o as IHmiObject;
				result.Add(returnBase && hmiObject?.BaseHmiObject != null ? hmiObject.BaseHmiObject : o);
			}
			return result;
		}

		public static IdList LoadIds(object dataAccess, IHmiObjectMemberSelector selector)
		{
			return LoadIds(dataAccess, selector, true);
		}

		/// <summary>The ids of the objects (sorted as the selector says where sorted).</summary>
		public static IdList LoadIds(object dataAccess, IHmiObjectMemberSelector selector, bool sorted)
		{
			IList ids = (dataAccess as IHmiObjectManagerDataAccess)?.LoadIds(0, int.MaxValue, selector, sorted);
			return new IdList((ids ?? new ArrayList()).Cast<object>().Select(IdOf));
		}

		public static HmiObjectHandleList LoadHandles(object dataAccess, IHmiObjectMemberSelector selector)
		{
			return LoadHandles(dataAccess, selector, int.MaxValue);
		}

		/// <summary>The handles of the objects, at most count of them.</summary>
		public static HmiObjectHandleList LoadHandles(object dataAccess, IHmiObjectMemberSelector selector, int count)
		{
			HmiObjectHandleList handles = new HmiObjectHandleList();
			foreach (object o in LoadObjects(dataAccess, selector, count, false))
			{
				if (o is IHmiObject hmiObject)
				{
					handles.Add(hmiObject.Handle);
				}
			}
			return handles;
		}

		/// <summary>Loads the children of the container objects.</summary>
		public static void LoadChildren(object dataAccess, IList containers)
		{
			foreach (object o in containers ?? new ArrayList())
			{
				(o as IHmiObject)?.LoadChildren();
			}
		}

		/// <summary>The id of an id, handle or object.</summary>
		public static Guid GetId(object idHandleOrObject)
		{
			return IdOf(idHandleOrObject);
		}

		private static Guid IdOf(object o)
		{
			if (o is Guid id)
			{
				return id;
			}
			if (o is HmiObjectHandle handle)
			{
				return handle.Id;
			}
			return (o as IHmiObject)?.Id ?? Guid.Empty;
		}
	}
}
