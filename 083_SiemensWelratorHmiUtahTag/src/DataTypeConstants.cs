namespace Siemens.Welrator.Hmi.Utah.Tag
{
	/// <summary>Names the data types share.</summary>
	public static class DataTypeConstants
	{
		/// <summary>The id (AsId) of the data types of the HMI's own (internal) tags, which no controller has.</summary>
		public const string InternalAsId = "Internal";
	}
}
