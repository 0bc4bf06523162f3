namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// A manager that raises the object manager events itself.
	/// </summary>
	public interface IInternalObjectManagerEvents
	{
	}
}
