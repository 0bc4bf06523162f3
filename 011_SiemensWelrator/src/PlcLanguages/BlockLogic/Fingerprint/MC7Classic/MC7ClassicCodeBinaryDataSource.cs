namespace Siemens.Welrator.PlcLanguages.BlockLogic.Fingerprint.MC7Classic
{
	using System;
	using Siemens.Welrator.Lang.Blocks.DOLExternal;
	using Siemens.Welrator.PlcLanguages.Fingerprints;

	/// <summary>
	/// Implements a fingerprint data source which works on a code binary.
	/// </summary>
	internal sealed class MC7ClassicCodeBinaryDataSource : IFingerprintDataSource
	{
		private readonly ILoadableBinary m_LoadableBinary;

		#region ctors

		/// <summary>
		/// Creates the instance.
		/// </summary>
		/// <param name="loadableBinary">The source.  Has to implement <see cref="IClassicLoadableBinary"/></param>
		internal MC7ClassicCodeBinaryDataSource(ILoadableBinary loadableBinary)
		{
			m_LoadableBinary = loadableBinary;
		}

		#endregion

		#region members

		#region interface implementations

		#region IFingerprintDataSource members

		/// <summary>
		/// Provides the data from the ILoadableBinary.
		/// </summary>
		/// <param name="dataSink">The targeted data sink. May not be <c>null</c>.</param>
		FingerprintDataProviderResult IFingerprintDataSource.ProvideData(IFingerprintDataSink dataSink)
		{
			// A null binary means the block is not compiled yet; a retry is returned before the
			// sink is checked, so even a null sink gets no exception here.
			if (m_LoadableBinary == null)
			{
				return new FingerprintDataProviderResult(DataProviderReturnCode.RetryNextTime);
			}

			if (dataSink == null)
			{
				throw new ArgumentNullException("dataSink");
			}

			// The cast throws if the binary does not implement the classic interface, which this
			// source requires.
			byte[] mC7Code = ((IClassicLoadableBinary)m_LoadableBinary).MC7;

			// The code, the second block and the additional info are added in this fixed order;
			// any null part is skipped without a marker, so a missing part and an empty part look
			// alike.
			if (mC7Code != null)
			{
				dataSink.AddData(mC7Code);
			}

			byte[] assssb = ((IClassicLoadableBinary)m_LoadableBinary).ASSSB;

			if (assssb != null)
			{
				dataSink.AddData(assssb);
			}

			byte[] addInfo = ((IClassicLoadableBinary)m_LoadableBinary).AddInfo;
			if (addInfo != null)
			{
				dataSink.AddData(addInfo);
			}

			return new FingerprintDataProviderResult();
		}

		#endregion

		#endregion

		#endregion
	}
}
