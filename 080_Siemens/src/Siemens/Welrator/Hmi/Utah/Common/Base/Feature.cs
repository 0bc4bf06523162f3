namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// The names of the optional features the configuration is asked about (IsFeatureSupported).
	/// </summary>
	public static class Feature
	{
		public const string OnlineHelp = "OnlineHelp";
		public const string OutputViewInEditArea = "OutputViewInEditArea";
		public const string ObjectPickerAdvanced = "ObjectPickerAdvanced";
	}
}
