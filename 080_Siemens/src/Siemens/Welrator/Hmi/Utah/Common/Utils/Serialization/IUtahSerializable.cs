namespace Siemens.Welrator.Hmi.Utah.Common.Utils.Serialization
{
	/// <summary>
	/// An object that writes its own values for the serializer; it is restored through a
	/// constructor taking the same information.
	/// </summary>
	public interface IUtahSerializable
	{
		void GetObjectData(UtahSerializationInfo info);
	}
}
