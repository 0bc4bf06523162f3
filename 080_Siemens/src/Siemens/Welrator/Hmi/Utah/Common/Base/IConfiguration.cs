using System.Collections;
using System.ComponentModel;

using Siemens.Welrator.Hmi.Utah.Common.Utils.Serialization;


namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// The configuration the engineering runs with: its directories, mode, limits and version.
	/// </summary>
	public interface IConfiguration
	{
		IVersionInfo VersionInfo { get; }
		/// <summary>The state of the smart start (the wait for a start request from outside).</summary>
		Siemens.Welrator.Hmi.Utah.Framework.ISmartStartState SmartStartState { get; }
		ApplicationModes ApplicationMode { get; }
		string BaseDirectory { get; }
		bool SilentMode { get; set; }
		bool IsRestrictedExecutionMode { get; }
		bool IsExportImport { get; }
		bool ConversionActive { get; }
		bool TemplateCreation { get; }
		bool ProjectWizardDisabled { get; }
		bool IsProjectWizardRunning { get; }
		int MaxPathLength { get; }
		int MaxFileNameLength { get; }
		int NumberOfAttachTries { get; }
		IDictionary OtherArgs { get; }
		ISynchronizeInvoke SynchronizeInvoke { get; }
		bool IsFeatureSupported(string feature);
		string GetSubdirectory(string baseDirectory, string id);
		string GetFilename(string baseDirectory, string id, string name);
		/// <summary>The subdirectory of the id below the base directory of the configuration.</summary>
		string GetSubdirectory(string id);
		/// <summary>The file of the name in the subdirectory of the id below the base directory.</summary>
		string GetFilename(string id, string name);
		bool CreateDirIfNotExist(string dir);
	}
}
