namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>A parent that its children tell of their changes.</summary>
	public interface IHmiObjectParentNotification
	{
		void OnChildObjectChanged(object child, ObjectChangedEventArgs args);
	}
}
