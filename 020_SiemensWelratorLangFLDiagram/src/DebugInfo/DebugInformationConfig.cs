namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo
{
	/// <summary>
	/// Config for debug-information generation for FBD, KOP and STL network
	/// </summary>
	internal static class DebugInformationConfig
	{
		/// <summary>
		/// config if all FBD, LAD and STL network should run recalculation after Status (forward)
		/// </summary>
		public static bool RecalculateFldStatusForward = true;

		/// <summary>
		/// config if all FBD, LAD and STL network should run recalculation after Status (backward)
		/// </summary>
		public static bool RecalculateFldStatusBackward = true;

		/// <summary>
		/// config if the values of the debug-information recalculation of FBD and STL networks are sent to the editor plug-in
		/// </summary>
		public static bool SaveValuesFromDIRecalculationFbdStl = false;
	}
}
