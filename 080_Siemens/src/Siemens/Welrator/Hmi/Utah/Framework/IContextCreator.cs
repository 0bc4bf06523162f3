namespace Siemens.Welrator.Hmi.Utah.Framework
{
	/// <summary>
	/// The service that created the application's context (the application loader).
	/// </summary>
	public interface IContextCreator
	{
	}
}
