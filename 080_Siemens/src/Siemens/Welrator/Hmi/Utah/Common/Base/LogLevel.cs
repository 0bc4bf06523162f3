namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// The level of a logged message.
	/// </summary>
	public enum LogLevel
	{
		Error
	}
}
