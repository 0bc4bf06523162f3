namespace Siemens.Welrator.Hmi.Utah.Framework
{
	/// <summary>
	/// Names of the configuration's files.
	/// </summary>
	public static class ConfigurationHelper
	{
		/// <summary>The file (in the temporary folder) that passes a smart start's command to the running instance.</summary>
		public const string SmartStartFileNameAndExtension = "UtahSmartStart.sso";
	}
}
