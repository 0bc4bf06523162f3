namespace Siemens.Welrator.HwConfiguration.PNFunctions.Openness.Constants
{
	/// <summary>
	///     Contains the message ids for adding feedback messages
	/// </summary>
	public static class OpennessFeedbackMessageIds
	{
		/// <summary>
		///     The GSD export failed
		/// </summary>
		public const string GsdExportCmdError = "OPN_GsdExportCmdError";

		/// <summary>
		///     The exporting path is empty
		/// </summary>
		public const string EmptyExportPath = "OPN_EmptyExportPath";

		/// <summary>
		///     The exporting path is not absolute
		/// </summary>
		public const string NotAbsolutePath = "OPN_NotAbsolutePath";

		/// <summary>
		///     The exporting path already exists
		/// </summary>
		public const string ExportingPathAlreadyExists = "OPN_ExportingPathAlreadyExists";

		/// <summary>
		///     Not clean configuration due to other fails
		/// </summary>
		public const string CmdNotCleanConfiguration = "OPN_CmdNotCleanConfiguration";

		/// <summary>
		///     Selected object is not an IDeviceInterface
		/// </summary>
		public const string NotIDeviceInterface = "OPN_NotIDeviceInterface";
	}
}
