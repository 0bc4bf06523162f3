using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.Fingerprints
{
	/// <summary>
	/// Describes the signature data provider result
	/// </summary>
	[PublicUse]
	public struct FingerprintDataProviderResult
	{
		private readonly DataProviderReturnCode returnCode;

		/// <summary>
		/// Initializes a new instance of the <see cref="FingerprintDataProviderResult"/> struct.
		/// </summary>
		/// <param name="returnCode">The return code.</param>
		public FingerprintDataProviderResult(DataProviderReturnCode returnCode)
		{
			this.returnCode = returnCode;
		}

		/// <summary>
		/// Gets a value indicating whether this data is valid.
		/// </summary>
		/// <value>
		///   <c>true</c> if this instance contains valid data; otherwise, <c>false</c>.
		/// </value>
		public bool IsDataValid
		{
			// Each flag tests a single code, so a FingerprintNotSupported result still reports
			// IsDataValid true, and DataInvalid still reports IsSupported true.
			get { return this.returnCode != DataProviderReturnCode.DataInvalid; }
		}

		/// <summary>
		/// Gets a value indicating whether this fingerprint is supported at all.
		/// </summary>
		/// <value>
		///   <c>true</c> if this instance is in principle supported; otherwise, <c>false</c>.
		/// </value>
		public bool IsSupported
		{
			get { return this.returnCode != DataProviderReturnCode.FingerprintNotSupported; }
		}
	}
}
