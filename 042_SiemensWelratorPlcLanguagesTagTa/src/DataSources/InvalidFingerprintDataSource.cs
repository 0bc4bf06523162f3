using System;
using Siemens.Welrator.PlcLanguages.Fingerprints;


namespace Siemens.Welrator.PlcLanguages.TagTableFingerprints.DataSources
{
	/// <summary>
	/// Provides a feature complete implementation of <see cref="IFingerprintDataSource"/> for "bad-weather"
	/// purposes - in this case means that the fingerprint-computation is not possible.
	/// </summary>
	internal sealed class InvalidFingerprintDataSource : PredefinedFingerprintDataSourceBase
    {
		/// <summary>
		/// Singleton instance of this data source.
		/// </summary>
		public static IFingerprintDataSource Instance { get { return s_SingleInstance; } }

		/// <summary>
		/// Hidden constructor to hold the object usage on singleton access.
		/// </summary>
		private InvalidFingerprintDataSource() : base(DataProviderReturnCode.InvalidData) {} // Invalid data

		// Let .NET framework init the *static* member on a GC-optimized way.
		// The old singleton-pattern causes additional branch operations for each access!
		private static readonly IFingerprintDataSource s_SingleInstance = new InvalidFingerprintDataSource();
    }
}
