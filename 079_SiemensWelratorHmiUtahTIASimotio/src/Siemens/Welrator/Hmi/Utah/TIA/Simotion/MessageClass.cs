namespace Siemens.Welrator.Hmi.Utah.TIA.Simotion
{
	/// <summary>
	/// The message categories of the motion link's output.
	/// </summary>
	public static class MessageClass
	{
		public const int Error = 0;
		public const int Warning = 1;
	}
}
