namespace Siemens.Welrator.Hmi.Utah.Common.Utils.Serialization
{
	/// <summary>
	/// The names under which properties are serialized (and their changes reported).
	/// </summary>
	public static class SerializationNames
	{
		public const string TagHandle = "TagHandle";
		public const string Connection = "Connection";
		public const string DataType = "DataType";
		public const string DisplayType = "DisplayType";
		public const string TagFilter = "TagFilter";
		public const string Length = "Length";
	}
}
