namespace Siemens.Welrator.PlcLanguages.BlockLogic.Fingerprint.LibraryType
{
	using System;
	using Siemens.Automation.ObjectFrame;
	using Siemens.Welrator.PlcLanguages.Fingerprints;
	using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.DLCs;

	/// <summary>
	/// Creates the data source object for the codeEditorBlock's LibraryType in the new PLCLang User Group Design.
	/// The Code Editor code editor block represents the LibraryType object.
	/// </summary>
	internal class FingerprintDataSourceFactory : AbstractDlc, IFingerprintDataSourceFactory
	{
		#region IFingerprintDataSourceFactory implementation

		/// <summary>
		/// Creates the data source for fingerprint data of a code editor containing a LibraryType.
		/// </summary>
		/// <param name="configurationData">The configuration data for the new data source. May not be <c>null</c>.</param>
		/// <param name="computationContext">The computation context which defines the centralized computation behavior.</param>
		/// <returns>The required fingerprint data source.</returns>
		/// <exception cref="ArgumentNullException"><paramref name="computationContext"/> is <c>null</c>.</exception>
		/// <exception cref="ArgumentException"><para>No ICoreObject in rawObject.</para><para>LibraryType</para></exception>
		IFingerprintDataSource IFingerprintDataSourceFactory.CreateDataSource(ConfigurationData configurationData, IFingerprintComputationContext computationContext)
		{
			if (computationContext == null)
			{
				throw new ArgumentNullException("computationContext");
			}

			// Beware: if TIA changes the configurationData.RawObject's class, the Code Editor may break!!!
			// Don't "modify" the class type(s) handed over by TIA.
			ICoreObject rawCoreObject = configurationData.RawObject as ICoreObject;
			if (rawCoreObject == null)
			{
				// The raw object must be a core object; any other type is rejected here instead of
				// failing later inside the data source.
				throw new ArgumentException("Unexpected RawObject (not an ICoreObject)", "configurationData");
			}
			// The computation context is checked but not passed on, since this data source does
			// not take one.
			return new FingerprintDataSource(rawCoreObject);
		}

		#endregion
	}
}
