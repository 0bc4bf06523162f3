namespace Siemens.Welrator.PlcLanguages.BlockLogic.Fingerprint.OOP
{
	using Siemens.Automation.ObjectFrame;
	using Siemens.Welrator.PlcLanguages.Fingerprints;
	using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
	using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.DLCs;
	using System;

	/// <summary>
	/// Creates the data source object for PLCLang class block.
	/// </summary>
	internal class ClassBlockFingerprintDataSourceFactory : AbstractDlc, IFingerprintDataSourceFactory
	{
		#region IFingerprintDataSourceFactory implementation

		/// <summary>
		/// Creates the data source for fingerprint data of a class block.
		/// </summary>
		/// <param name="configurationData">The configuration data for the new data source.</param>
		/// <param name="computationContext">The computation context which defines the centralized computation behavior. May not be <c>null</c>.</param>
		/// <returns>The required fingerprint data source.</returns>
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

			// The computation context was checked for null above, so the data source always
			// receives a non-null context from this factory.
			return new ClassBlockFingerprintDataSource(rawCoreObject, computationContext);
		}

		#endregion
	}
}
