namespace Siemens.Welrator.Hmi.Utah.Framework.Resources
{
	/// <summary>
	/// The names of the settings the frame's resources are stored under.
	/// </summary>
	public static class ResourcesStringDefinitions
	{
		/// <summary>The layout of the frames.</summary>
		public const string FrameLayout = "FrameLayout";

		/// <summary>The view type whose active resources apply where a view has none of its own.</summary>
		public const string DefaultTypeForActiveResources = "Default";

		/// <summary>The language the stored resources were stored in.</summary>
		public const string StartupLanguageNameCached = "StartupLanguageNameCached";

		/// <summary>The folders last used for text export and import.</summary>
		public const string StoreTextExportImportDirectory = "TextExportImportDirectory";
	}
}
