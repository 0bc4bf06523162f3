using System.Collections;
using Siemens.Welrator.Hmi.Utah.Common.Base;


namespace Siemens.Welrator.Hmi.Utah.Tag
{
	/// <summary>
	/// The tag manager's own service for tags: creating their children and hearing of changes
	/// to them.
	/// </summary>
	public interface IHmiTagManagerInternal
	{
		IHmiObject CreateChild(IHmiObject parentHmiObject, IDictionary initData, TagChildTypes tagChildType);
		void OnChildChanged(IHmiObject obj);
		void OnChildCreated(IHmiObject obj, IHmiObject child);
		void OnChildDeleted(IHmiObject obj, IHmiObject child);
		void OnChildrenAdded(IHmiObject obj);
		void OnChildrenRemoved(IHmiObject obj);
	}
}
