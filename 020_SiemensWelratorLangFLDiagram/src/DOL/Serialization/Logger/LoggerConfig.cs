/*
 * Holds process-wide logger settings: logging stays off until LogDataIsActive is set, and
 * LogDirectory holds the target folder.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Logger
{
	internal static class LoggerConfig
	{
		private static bool m_LogDataIsActive = false;
		public static bool LogDataIsActive
		{
			get { return m_LogDataIsActive; }
			set { m_LogDataIsActive = value; }
		}

		private static string m_LogDirectory = "C:\\tmp\\FLDMonitor";
		public static string LogDirectory
		{
			get { return m_LogDirectory; }
			set { m_LogDirectory = value; }
		}
	}
}
