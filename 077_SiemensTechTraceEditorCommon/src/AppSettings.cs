namespace Siemens.TechTrace.Editor.Common
{
  /// <summary>
  /// Contains the configuration key constant used in the App.config file.
  /// </summary>
  static class AppSettings
  {
    /// <summary>
    /// The prefix of the app settings used in the app.config
    /// </summary>
    static private readonly string AppSettingsPrefix = ProductInfo.AppSettingsPrefix;

    /// <summary>
    /// Configuration key for rethrowing exceptions; like the other keys it carries the product
    /// prefix, so renaming the prefix changes every key read from App.config.
    /// </summary>
    static public readonly string RethrowExceptions = AppSettingsPrefix + "Common.RethrowExceptions";

		/// <summary>
		/// Configuration key to define, if the application should do a forced exit.
		/// Values : true, false
		/// </summary>
		static public readonly string DoExit = AppSettingsPrefix + "Common.DoExit";

    /// <summary>
    /// Settings ID, which define the data import storage location.
    /// </summary>
    static public readonly string DataImportStorageLocationSettingsId = "General/Application/DataImportStorageLocation";

    /// <summary>
    /// Settings ID, which define the data export storage location.
    /// </summary>
    static public readonly string DataExportStorageLocationSettingsId = "General/Application/DataExportStorageLocation";
  }
}
