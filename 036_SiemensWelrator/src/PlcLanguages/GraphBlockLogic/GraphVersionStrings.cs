namespace Siemens.Welrator.PlcLanguages.GraphBlockLogic
{
	/// <summary>
	/// Version strings of the graph persistence.
	/// </summary>
	public static class GraphVersionStrings
	{
		/// <summary>
		/// Version of the sequence.
		/// </summary>
		public const string GraphSequenceVersion = "11.0.0.0";

		/// <summary>
		/// Version of the actions.
		/// </summary>
		public const string GraphActionsVersion = "11.0.0.0";

		/// <summary>
		/// Version of the actions (plus).
		/// </summary>
		public const string GraphActionsVersionPlus = "12.0.1.0";

		/// <summary>
		/// Version of the additional infos.
		/// </summary>
		public const string GraphAddInfosVersion = "15.0.1.0";
	}
}
