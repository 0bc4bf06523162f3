namespace Siemens.Welrator.PlcLanguages.BlockLogic.Fingerprint.MC7plus
{
	using Siemens.Welrator.PlcLanguages.Fingerprints;
	using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.DLCs;
	using System;

	/// <summary>
	/// Creation of code binary data which uses <see cref="BinaryCRCAccess"/> to get bytes for fingerprint.
	/// </summary>
	internal sealed class CodeBinaryFingerprintDataSourceFactory : AbstractDlc, IFingerprintDataSourceFactory
	{
		/// <summary>
		/// The private constructor together with the throwing OnRequestNewInstance keeps this
		/// factory a single instance.
		/// </summary>
		private CodeBinaryFingerprintDataSourceFactory()
		{
		}

		#region IFingerprintDataSourceFactory Membership

		/// <summary>
		/// Creation of <see cref="LoadableBinaryFingerprintDataSource"/> with underlying <see cref="BinaryCRCAccess"/>.
		/// </summary>
		/// <param name="configurationData">Expected ICoreObject containing an IPlusCodeBlock</param>
		/// <param name="computationContext">The centralized computation context.</param>
		IFingerprintDataSource IFingerprintDataSourceFactory.CreateDataSource(ConfigurationData configurationData, IFingerprintComputationContext computationContext)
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

			return new LoadableBinaryFingerprintDataSource<BinaryCRCAccess>(plusCodeblock);
		}

		#endregion

		#region AbstractDlc Membership

		/// <summary>
		/// <see cref="CodeBinaryFingerprintDataSourceFactory" /> is a singleton.
		/// </summary>
		protected override Automation.Basics.IDlc OnRequestNewInstance()
		{
			// Requesting another instance is treated as a usage error, so this factory exists only
			// once.
			throw new InvalidOperationException("The DLC is supposed to be a singleton context and not be created multiple times!");
		}

		#endregion
	}
}
