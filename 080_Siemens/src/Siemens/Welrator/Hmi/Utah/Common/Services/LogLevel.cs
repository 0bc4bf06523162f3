namespace Siemens.Welrator.Hmi.Utah.Common.Services
{
	/// <summary>
	/// The level of a logged message.
	/// </summary>
	public enum LogLevel
	{
		Error
	}
}
