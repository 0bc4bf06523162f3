/*
 * Builds the extended runtime fingerprint input by asking the computation context's container for
 * three other fingerprints and writing each one's raw bytes into the sink between start and end
 * separators. The sections are written in a fixed order: binary runtime data, used library
 * versions, then alarm data. A fingerprint that is absent or disabled is skipped. One that is
 * enabled but invalid stops the method with Error. Code blocks that are not IPlusCodeBlock get
 * NotAvailable before anything is written.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.Fingerprints;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Fingerprint.Runtime
{
	internal sealed class RuntimeExFingerprintDataSource : RuntimeFingerprintDataSourceBase
	{
		public RuntimeExFingerprintDataSource(ICoreObject rawCoreObject, IFingerprintComputationContext computationContext)
			: base(rawCoreObject, computationContext)
		{
		}

		protected override FingerprintDataProviderResult ProvideData(IFingerprintDataSink dataSink)
		{
			// Only plain code blocks are rejected, so IPlusCodeBlock blocks and blocks that are
			// not ICodeBlock at all go on to the three sections.
			if (((object)base.Block) is ICodeBlock && !(base.Block is IPlusCodeBlock))
			{
				return new FingerprintDataProviderResult(DataProviderReturnCode.NotAvailable);
			}
			// Item1 carries the return code, and Item2 holds the bytes only when Item1 is Success
			// (otherwise null).
			Tuple<DataProviderReturnCode, byte[]> dataResult = RuntimeExFingerprintDataSource.GetSTEP7RuntimeBinaryData(base.ComputationContext.Container);
			if (dataResult.Item1 == DataProviderReturnCode.Success)
			{
				// The separator pair lets a reader tell where this section's bytes start and end,
				// so adjacent sections cannot run together in the sink.
				dataSink.AddData(RuntimeArtifactSeparators.s_MC7DataStart);
				dataSink.AddData(dataResult.Item2);
				dataSink.AddData(RuntimeArtifactSeparators.s_MC7DataEnd);
			}
			else if (dataResult.Item1 != DataProviderReturnCode.NotAvailable)
			{
				// Returning here leaves any sections already written in the sink, and the later
				// sections are never requested.
				return new FingerprintDataProviderResult(DataProviderReturnCode.Error);
			}
			dataResult = RuntimeExFingerprintDataSource.GetUsedLibraryVersionsData(base.ComputationContext.Container);
			if (dataResult.Item1 == DataProviderReturnCode.Success)
			{
				dataSink.AddData(RuntimeArtifactSeparators.s_UsedLibraryVersionsDataStart);
				dataSink.AddData(dataResult.Item2);
				dataSink.AddData(RuntimeArtifactSeparators.s_UsedLibraryVersionsDataEnd);
			}
			else if (dataResult.Item1 != DataProviderReturnCode.NotAvailable)
			{
				return new FingerprintDataProviderResult(DataProviderReturnCode.Error);
			}
			dataResult = RuntimeExFingerprintDataSource.GetRuntimeAlarmingData(base.ComputationContext.Container);
			if (dataResult.Item1 == DataProviderReturnCode.Success)
			{
				dataSink.AddData(RuntimeArtifactSeparators.s_AlarmDataStart);
				dataSink.AddData(dataResult.Item2);
				dataSink.AddData(RuntimeArtifactSeparators.s_AlarmDataEnd);
			}
			else if (dataResult.Item1 != DataProviderReturnCode.NotAvailable)
			{
				return new FingerprintDataProviderResult(DataProviderReturnCode.Error);
			}
			// Success is also returned when all three sections were NotAvailable, in which case
			// the sink received nothing.
			return new FingerprintDataProviderResult(DataProviderReturnCode.Success);
		}

		/// <summary>
		/// Maps the fingerprint's state to a code: null or disabled gives NotAvailable, enabled but
		/// invalid gives Error, otherwise Success with its RawData.
		/// </summary>
		private static Tuple<DataProviderReturnCode, byte[]> GetSTEP7RuntimeBinaryData(IFingerprintContainer container)
		{
			IFingerprint fingerprint = container.ComputeFingerprint(new FingerprintId("STEP7Binary"));
			if (fingerprint == null || !fingerprint.IsEnabled)
			{
				return Tuple.Create(DataProviderReturnCode.NotAvailable, (byte[])null);
			}
			if (!fingerprint.IsValid)
			{
				return Tuple.Create(DataProviderReturnCode.Error, (byte[])null);
			}
			return Tuple.Create(DataProviderReturnCode.Success, fingerprint.RawData);
		}

		/// <summary>
		/// Same mapping as the binary helper, applied to the used-library-versions fingerprint.
		/// </summary>
		private static Tuple<DataProviderReturnCode, byte[]> GetUsedLibraryVersionsData(IFingerprintContainer container)
		{
			IFingerprint fingerprint = container.ComputeFingerprint(new FingerprintId("UsedLibraryVersions"));
			if (fingerprint == null || !fingerprint.IsEnabled)
			{
				return Tuple.Create(DataProviderReturnCode.NotAvailable, (byte[])null);
			}
			if (!fingerprint.IsValid)
			{
				return Tuple.Create(DataProviderReturnCode.Error, (byte[])null);
			}
			return Tuple.Create(DataProviderReturnCode.Success, fingerprint.RawData);
		}

		/// <summary>
		/// Same mapping again, applied to the alarm version fingerprint that feeds the last
		/// section.
		/// </summary>
		private static Tuple<DataProviderReturnCode, byte[]> GetRuntimeAlarmingData(IFingerprintContainer container)
		{
			IFingerprint fingerprint = container.ComputeFingerprint(new FingerprintId("AlarmVersion"));
			if (fingerprint == null || !fingerprint.IsEnabled)
			{
				return Tuple.Create(DataProviderReturnCode.NotAvailable, (byte[])null);
			}
			if (!fingerprint.IsValid)
			{
				return Tuple.Create(DataProviderReturnCode.Error, (byte[])null);
			}
			return Tuple.Create(DataProviderReturnCode.Success, fingerprint.RawData);
		}
	}
}
