namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// A manager that is notified internally of changes to its objects.
	/// </summary>
	public interface IInternalNotify
	{
	}
}
