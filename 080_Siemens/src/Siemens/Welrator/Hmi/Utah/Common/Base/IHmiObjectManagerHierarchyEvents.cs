namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// A manager that raises events when the hierarchy of its objects changes.
	/// </summary>
	public interface IHmiObjectManagerHierarchyEvents
	{
	}
}
