/*
 * Feeds a data block's initial-value bytes into a fingerprint. Blocks that are not DBs need no
 * data, and DBs without offset storage are reported as a legacy feature; otherwise the block's
 * loadable binary is checked by type and its buffers are added to the base class's data sink. The
 * data-block binary type is checked before the classic binary type, so an object implementing both
 * is fingerprinted from its three buffers.
 */
using Siemens.Welrator.Lang.Blocks.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.IecBlocks;
using Siemens.Welrator.PlcLanguages.Fingerprints;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Lang.BlockInterface.Services.Fingerprints
{
	internal class ValueBlobDataProvider : DataProviderBase
	{
		internal ValueBlobDataProvider(IDeclaration decl)
			: base(decl)
		{ }

		protected override FingerprintDataProviderResult ProvideData()
		{
			if (!Declaration.IsDB)
			{
				return new FingerprintDataProviderResult (DataProviderReturnCode.NoDataNeeded);
			}
			if (!Declaration.HasOffsetStorage)
			{
				return new FingerprintDataProviderResult(DataProviderReturnCode.LegacyFeature);
			}
			return ProvideValueBlobData();
		}

		private FingerprintDataProviderResult ProvideValueBlobData()
		{
			IBaseLoadableBinary loadableBinary = GetLoadableBinary();
			IPlusLoadableDataBlockBinary iPlusLoadableDataBlockBinary = loadableBinary as IPlusLoadableDataBlockBinary;
			if (iPlusLoadableDataBlockBinary != null)
			{
				return ProvideBinaryData(iPlusLoadableDataBlockBinary);
			}
			ILoadableBinary loadableBinary2 = loadableBinary as ILoadableBinary;
			if (loadableBinary2 != null)
			{
				return ProvideBinaryData(loadableBinary2);
			}
			// A loadable binary of neither type, null included, is also reported as a legacy
			// feature rather than as an error.
			return new FingerprintDataProviderResult(DataProviderReturnCode.LegacyFeature);
		}

		private IBaseLoadableBinary GetLoadableBinary()
		{
			// Any block logic object that is not an IBlock makes the fingerprint fail with an
			// exception instead of a return code.
			if (Declaration.BlockLogicObject is IBlock iec)
			{
                return iec.LoadableBinary;
			}
			else
			{
				throw new BlockInterfaceException("Could not get BusinessLogicObject of Block: " + Declaration.Name);
			}
		}

		private FingerprintDataProviderResult ProvideBinaryData(ILoadableBinary loadableBinary)
		{
			CheckAndAddBuffer(loadableBinary.MC7);
			return new FingerprintDataProviderResult(DataProviderReturnCode.OK);
		}

		/// <summary>
		/// Each buffer is preceded by its own marker character, and the marker is written even when
		/// the buffer is null. This keeps the buffers apart in the fingerprint input, so the same
		/// bytes in a different buffer, or a missing buffer, give a different result.
		/// </summary>
		private FingerprintDataProviderResult ProvideBinaryData(IPlusLoadableDataBlockBinary loadableBinary)
		{
			base.DataSink.AddChar('C');
			CheckAndAddBuffer(loadableBinary.InitialClassicBuffer);
			base.DataSink.AddChar('R');
			CheckAndAddBuffer(loadableBinary.InitialRetainBuffer);
			base.DataSink.AddChar('V');
			CheckAndAddBuffer(loadableBinary.InitialVolatileBuffer);
			return new FingerprintDataProviderResult(DataProviderReturnCode.OK);
		}

		/// <summary>
		/// A null buffer adds nothing; an empty one is passed on to the sink.
		/// </summary>
		private void CheckAndAddBuffer(byte[] buffer)
		{
			if (buffer != null)
			{
				DataSink.AddData(buffer);
			}
		}
	}
}
