namespace Siemens.Welrator.Hmi.Utah.SystemDiagnosis
{
	/// <summary>
	/// The categories (tags) under which messages go to the message service.
	/// </summary>
	public static class TagList
	{
		/// <summary>The general category.</summary>
		public const int MessageServiceTag = 0;
	}
}
