namespace Siemens.Welrator.Hmi.Utah.Common.Utils.Serialization
{
	/// <summary>
	/// What a serialization is for: objects kept in memory of the runtime (CLR) or written to a
	/// store (a file or a setting).
	/// </summary>
	public enum SerializationContext
	{
		CLR = 0,
		Storage = 1
	}
}
