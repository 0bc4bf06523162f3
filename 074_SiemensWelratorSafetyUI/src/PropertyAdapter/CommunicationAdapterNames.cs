namespace Siemens.Welrator.Safety.UI.PropertyAdapter
{
	/// <summary>
	/// Names of the communication adapters.
	/// </summary>
	internal static class CommunicationAdapterNames
	{
		/// <summary>
		/// Name of the communication Name property adapter.
		/// </summary>
		public const string CommunicationNamePropertyAdapter = "Name";
		/// <summary>
		/// Name of the Send-String property adapter.
		/// </summary>
		public const string CommunicationSendStringPropertyAdapter = "CommunicationSendStringPropertyAdapter";
		/// <summary>
		/// Name of the Receive-String property adapter.
		/// </summary>
		public const string CommunicationRcvStringPropertyAdapter = "CommunicationRcvStringPropertyAdapter";
		/// <summary>
		/// Name of the UDT selection property adapter.
		/// </summary>
		public const string CommunicationUdtSelectionPropertyAdapter = "Udt";
		/// <summary>
		/// Name of the communication Identifier property adapter.
		/// </summary>
		public const string CommunicationUuidPropertyAdapter = "CommunicationGuid";
		/// <summary>
		/// Name of the communication timeout property adapter.
		/// </summary>
		public const string CommunicationTimeoutPropertyAdapter = "Timeout";
		/// <summary>
		/// Name of the communication direction mode (automatic/manual) property adapter.
		/// </summary>
		public const string CommunicationDirectionPropertyAdapter = "Direction";
	}
}
