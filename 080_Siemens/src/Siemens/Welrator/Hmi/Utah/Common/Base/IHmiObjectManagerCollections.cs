namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// The collections of a manager's objects a member selector chooses: static (as they are now) or
	/// dynamic (following the objects created, changed and deleted later).
	/// </summary>
	public interface IHmiObjectManagerCollections
	{
		IHmiObjectCollection GetStaticCollection(IHmiObjectCollectionEventFilter eventFilter, IHmiObjectMemberSelector memberSelector, bool loadContainedChildren);

		IHmiObjectCollection GetStaticCollection(IHmiObjectCollectionEventFilter eventFilter, IHmiObjectMemberSelector memberSelector, string sorter, bool loadContainedChildren);

		IHmiObjectCollection GetDynamicCollection(IHmiObjectCollectionEventFilter eventFilter, IHmiObjectMemberSelector memberSelector, bool loadContainedChildren);
	}
}
