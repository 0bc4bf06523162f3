namespace Siemens.Welrator.PlcLanguages.BlockLogic.Fingerprint.MC7plus
{
	using Siemens.Welrator.PlcLanguages.Fingerprints;
	using System;

	/// <summary>
	/// Fingerprint data source providing the bytes of a loadable binary property of a code block.
	/// </summary>
	internal class LoadableBinaryFingerprintDataSource<TPropertyAccess> : IFingerprintDataSource
		where TPropertyAccess : ILoadableBinaryPropertyAccess, new()
	{
		private readonly IPlusCodeBlock m_CodeBlock;
		private const byte c_NotCompiledCodeBlockFingerprint = 0;
		private const byte c_EmptyPropertyFingerprint = 1;

		/// <summary>
		/// Creates loadable binary fingerprint data source for a code block.
		/// </summary>
		public LoadableBinaryFingerprintDataSource(IPlusCodeBlock codeBlock)
		{
			if (codeBlock == null)
			{
				throw new ArgumentNullException("codeBlock");
			}
			m_CodeBlock = codeBlock;
		}

		#region IFingerprintDataSource Members

		///<summary>
		/// Provides fingerprint data source.
		/// </summary>
		/// <param name="dataSink">The data source implementation to which the data from loadable binary should be added.</param>
		public FingerprintDataProviderResult ProvideData(IFingerprintDataSink dataSink)
		{
			if (dataSink == null)
			{
				throw new ArgumentNullException("dataSink");
			}

			IPlusLoadableCodeBlockBinary loadableBinary = GetLoadableBinary();

			// In case of an NotCompiled IPlusCodeBlock, so CodeBlock.LoadableBinary == null, an empty byte[]
			// which is represented by a single byte with value 0 is returned to the dataSink.
			// This is a semantical different state from a compiled IPlusCodeBlock, so CodeBlock.LoadableBinary != null
			// where is then added the byte[] from TPropertyAccess with a value different from c_NotCompiledCodeBlockFingerprint means > 0.
			if (loadableBinary == null)
			{
				// Marker 0 means not compiled and is distinct from marker 1 for an empty property,
				// so both states produce different fingerprints.
				dataSink.AddData(new byte[] { c_NotCompiledCodeBlockFingerprint });
				// The marker is added and a retry is still requested, so the fingerprint is
				// expected to be recomputed once the block is compiled.
				return new FingerprintDataProviderResult(DataProviderReturnCode.RetryNextTime);
			}

			// A new access object is created on every call, so access implementations need no
			// shared state.
			TPropertyAccess access = new TPropertyAccess();
			byte[] bytes = access.GetBytes(loadableBinary);

			if (bytes == null || bytes.Length == 0)
			{
				// Because CodeBlock.LoadableBinary != null addinge the byte[] from ClientPropertyAccess is empty in some cases,
				// here getting c_EmptyPropertyFingerprint will be added. An empty byte[] is not added in this case,
				// because the existing implementation does not add empty byte[] and ignores it directly!
				dataSink.AddData(new byte[] { c_EmptyPropertyFingerprint });
				return new FingerprintDataProviderResult();
			}

			dataSink.AddData(bytes);

			return new FingerprintDataProviderResult();
		}

		#endregion

		#region private methods

		private IPlusLoadableCodeBlockBinary GetLoadableBinary()
		{
			// The direct cast throws if the loadable binary is not a plus binary; a null binary
			// passes through and is handled by the caller.
			return (IPlusLoadableCodeBlockBinary)m_CodeBlock.LoadableBinary;
		}

		#endregion
	}
}
