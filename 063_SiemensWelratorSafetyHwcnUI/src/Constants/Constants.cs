namespace Siemens.Welrator.Safety.Hwcn.UI.Constants
{
	public static class Constants
	{
		/// <summary>
		/// Kept as a string, so renaming that type is not caught at compile time.
		/// </summary>
		internal const string PEBoardSelectionControl = "Siemens.Automation.DomainServices.UI.OnlineCommon.BoardSelectionControl";

		/// <summary>
		/// Text to display in the grid when no f address is given
		/// </summary>
		internal const string FAdrUnavailable = "---";

		/// <summary>
		/// Wait time for the assignment confirmation, a count of 60.
		/// </summary>
		internal const int TimeToWaitForFAddressAssignmentConfirmation = 60;
	}
}
