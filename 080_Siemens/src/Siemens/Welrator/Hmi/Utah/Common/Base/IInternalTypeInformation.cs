namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// A manager that keeps type information of its objects for internal use.
	/// </summary>
	public interface IInternalTypeInformation
	{
	}
}
