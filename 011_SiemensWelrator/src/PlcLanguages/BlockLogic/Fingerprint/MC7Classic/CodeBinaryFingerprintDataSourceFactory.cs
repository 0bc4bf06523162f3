namespace Siemens.Welrator.PlcLanguages.BlockLogic.Fingerprint.MC7Classic
{
	using System;
	using Siemens.Welrator.PlcLanguages.Fingerprints;
	using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.DLCs;

	/// <summary>
	/// Creation of code binary data which uses <see cref="MC7ClassicCodeBinaryDataSource"/> to get bytes for fingerprint.
	/// </summary>
	internal sealed class CodeBinaryFingerprintDataSourceFactory : AbstractDlc, IFingerprintDataSourceFactory
	{
		private CodeBinaryFingerprintDataSourceFactory()
		{
		}

		#region IFingerprintDataSourceFactory Membership

		/// <summary>
		/// Creation of <see cref="MC7ClassicCodeBinaryDataSource"/> for the loadable binary of a classic code block.
		/// </summary>
		/// <param name="configurationData">Expected an ICodeBlock which is no IPlusCodeBlock</param>
		/// <param name="computationContext">The centralized computation context.</param>
		IFingerprintDataSource IFingerprintDataSourceFactory.CreateDataSource(ConfigurationData configurationData, IFingerprintComputationContext computationContext)
		{
			if (computationContext == null)
			{
				throw new ArgumentNullException("computationContext");
			}

			// The object must be a classic code block and not a plus code block, so plus blocks
			// are routed to the MC7+ data sources instead.
			ICodeBlock plusCodeblock = configurationData.RawObject as ICodeBlock;
			IPlusCodeBlock plusCodeblock2 = configurationData.RawObject as IPlusCodeBlock;
			if (plusCodeblock == null)
			{
				throw new ArgumentException("Expect ICodeBlock as RawObject", "configurationData");
			}
			if (plusCodeblock2 != null)
			{
				throw new ArgumentException("Unexpected IPlusCodeBlock as RawObject detected", "configurationData");
			}

			// A missing loadable binary is passed on as null, and the data source answers that
			// with a retry instead of failing here.
			return new MC7ClassicCodeBinaryDataSource((ILoadableBinary)plusCodeblock.LoadableBinary);
		}

		#endregion
		
		#region AbstractDlc Membership

		/// <summary>
		/// <see cref="CodeBinaryFingerprintDataSourceFactory" /> is a singleton.
		/// </summary>
		protected override Automation.Basics.IDlc OnRequestNewInstance()
		{
			throw new InvalidOperationException("The DLC is supposed to be a singleton context and not be created multiple times!");
		}

		#endregion
	}
}
