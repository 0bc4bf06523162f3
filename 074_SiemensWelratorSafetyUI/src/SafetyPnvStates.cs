namespace Siemens.Welrator.Safety.UI
{
	/// <summary>
	/// enum of possible plant network view states
	/// </summary>
	internal enum SafetyPnvStates
	{
		/// <summary>
		/// the Pnv online state is offline
		/// </summary>
		PnvOffline,

		/// <summary>
		/// the Pnv online state is going online
		/// </summary>
		PnvGoingOnline,

		/// <summary>
		/// the Pnv online state is online
		/// </summary>
		PnvOnline,

		/// <summary>
		/// no plant network view state is known
		/// </summary>
		NoPnv,
	}
}
