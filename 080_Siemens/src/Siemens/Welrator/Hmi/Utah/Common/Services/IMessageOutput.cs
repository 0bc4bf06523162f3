namespace Siemens.Welrator.Hmi.Utah.Common.Services
{
	/// <summary>
	/// The output view of the application, as a service the integration finds it by.
	/// </summary>
	public interface IMessageOutput
	{
	}
}
