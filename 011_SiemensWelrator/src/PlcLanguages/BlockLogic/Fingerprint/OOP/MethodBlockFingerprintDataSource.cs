namespace Siemens.Welrator.PlcLanguages.BlockLogic.Fingerprint.OOP
{
	using Siemens.Automation.ObjectFrame;
	using Siemens.Welrator.PlcLanguages.Fingerprints;
	using System;

	/// <summary>
	/// The data source to acquire the required data for fingerprinting of a PLCLang method block.
	/// </summary>
	internal class MethodBlockFingerprintDataSource : IFingerprintDataSource
	{
		/// <summary>
		/// The CMT of the PLCLang method block.
		/// </summary>
		private readonly ICoreObject m_UserBlockCoreObject;

		/// <summary>
		/// The computation context of the Fingerprint.
		/// </summary>
		private readonly IFingerprintComputationContext m_ComputationContext;

		/// <summary>
		/// Creates a new instance with the specified raw core object of the user block.
		/// </summary>
		/// <param name="rawCoreObject">The raw CMT of the PLCLang method block.</param>
		/// <param name="computationContext">The computation context of the Fingerprint.</param>
		public MethodBlockFingerprintDataSource(ICoreObject rawCoreObject, IFingerprintComputationContext computationContext)
		{
			if (rawCoreObject == null)
			{
				throw new ArgumentNullException("rawCoreObject");
			}
			this.m_UserBlockCoreObject = rawCoreObject;
			this.m_ComputationContext = computationContext;
		}

		#region IFingerprintDataSource implementation

		/// <summary>
		/// Provides data.
		/// </summary>
		/// <param name="dataSink">The targeted data sink. May not be <c>null</c>.</param>
		public FingerprintDataProviderResult ProvideData(IFingerprintDataSink dataSink)
		{
			if (dataSink == null)
			{
				throw new ArgumentNullException("dataSink");
			}

			// Currently, the Fingerprint of a method does not yet contain any content!
			return new FingerprintDataProviderResult(default(DataProviderReturnCode));
		}

		#endregion
	}
}
