namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// The side of an object manager that its objects call: they report being created, changed,
	/// renamed, deleted, destroyed and locked.
	/// </summary>
	public interface IInternalHmiObjectManager : IHmiObjects
	{
		void ObjectChanged(AffectedCategories affectedCategory, IInternalHmiObject o, ObjectChangedEventArgsCreator creator, bool sendManagerEvents);
		void ObjectRenamed(IInternalHmiObject o, ObjectRenamedEventArgsCreator creator, bool sendManagerEvents);
		void ObjectDeleted(IInternalHmiObject o, HmiObjectEventArgsCreator creator, bool sendManagerEvents);
		void ObjectDestroyed(IInternalHmiObject o);
		void ObjectLocked(IInternalHmiObject o, ObjectLockedEventArgsCreator creator);
	}
}
