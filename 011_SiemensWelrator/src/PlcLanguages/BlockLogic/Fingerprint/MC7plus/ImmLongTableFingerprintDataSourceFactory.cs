namespace Siemens.Welrator.PlcLanguages.BlockLogic.Fingerprint.MC7plus
{
	using Siemens.Welrator.PlcLanguages.Fingerprints;
	using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
	using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.DLCs;
	using System;

	/// <summary>
	/// Factory implementation to create property value from Immediate Long Table of IPlusLoadableBinary of a code block.
	/// </summary>
	internal sealed class ImmLongTableFingerprintDataSourceFactory : AbstractDlc, IFingerprintDataSourceFactory
	{
		#region IFingerprintDataSourceFactory Members

		/// <summary>
		/// Creates the data source for Immediate Long Table with the code block information as configuration data.
		/// </summary>
		/// <param name="configurationData">The configuration data for the new data source.</param>
		/// <param name="computationContext">The centralized computation context.</param>
		public IFingerprintDataSource CreateDataSource(ConfigurationData configurationData, IFingerprintComputationContext computationContext)
		{
			if (computationContext == null)
			{
				throw new ArgumentNullException("computationContext");
			}

			IPlusCodeBlock plusCodeblock = configurationData.RawObject as IPlusCodeBlock;
			if (plusCodeblock == null)
			{
				throw new ArgumentException("Expect IPlusCodeBlock as RawObject", "configurationData");
			}

			// Only the access type differs between the loadable binary factories; the data source
			// creates a fresh access instance per call.
			return new LoadableBinaryFingerprintDataSource<ImmLongTableAccess>(plusCodeblock);
		}

		#endregion

		#region AbstractDlc Members

		/// <summary>
		/// While this new instance is requested by core the new instance object will be returned.
		/// </summary>
		protected override Automation.Basics.IDlc OnRequestNewInstance()
		{
			return new ImmLongTableFingerprintDataSourceFactory();
		}

		#endregion
	}
}
