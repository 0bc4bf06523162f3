using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Types.Interfaces;
using Siemens.Welrator.PlcLanguages.Fingerprints;
using Siemens.Welrator.PlcLanguages.BlockInterface.Fingerprints;
using static Siemens.Welrator.PlcLanguages.BlockLogic.Fingerprint.Runtime.RuntimeArtifactSeparators;
using Siemens.Welrator.PlcLanguages.Platform;
using Siemens.Welrator.Lang.Types;
using Siemens.Welrator.Hwcn;
using Siemens.Welrator.Lang;
using Siemens.Welrator.Lang.ExecutableModel.Fingerprint;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Fingerprint.Runtime
{
    /// <summary>
    /// Executes the fingerprint computation for a PLC Language block.
    /// </summary>
    internal sealed class RuntimeFingerprintDataSource : RuntimeFingerprintDataSourceBase
    {
        #region EndMarkers
        /// <summary>
        /// Fixed four-byte end markers keep adjacent variable-length sections from running together
        /// in the fingerprint. Changing any value changes the fingerprint of every affected block.
        /// </summary>
        private static readonly byte[] s_ImmLongTabletEndMarker = new byte[] { 145, 121, 253, 54 };
        private static readonly byte[] s_InterfaceStartValueBlobEndMarker = new byte[] { 161, 43, 73, 147 };
        private static readonly byte[] s_InterfaceConfiguredTypesEndMarker = new byte[] { 212, 119, 165, 188 };
        private static readonly byte[] s_CalleeListEndMarker = new byte[] { 222, 23, 179, 162 };
        private static readonly byte[] s_BinaryEndMarker = new byte[] { 193, 165, 81, 240 };
        #endregion

        /// <summary>
        /// Create new instance to compute the MC7 or MC7+ binary data fingerprint. 
        /// </summary>
        /// <param name="rawCoreObject">The underlying CoreObject to compute the fingerprint for.</param>
        /// <param name="computationContext">The computation context which contains all context data to compute a fingerprint for an opns2 CoreObject.</param>
        public RuntimeFingerprintDataSource(ICoreObject rawCoreObject, IFingerprintComputationContext computationContext)
            : base(rawCoreObject, computationContext)
        {
        }

        /// <summary>
        /// Output is the runtime section wrapped in MC7 start and end markers, followed by an
        /// optional alarm section. Nothing is written to the sink if the runtime part fails.
        /// </summary>
        protected override FingerprintDataProviderResult ProvideData(IFingerprintDataSink dataSink)
        {
            // Collected into a separate sink first, so a failing sub-provider never leaves partial
            // data in the caller's sink.
            var opnsRuntimeBinaryRaw = GetRuntimeBinaryRawData();
            if (opnsRuntimeBinaryRaw.Item1 != DataProviderReturnCode.Valid) 
            {
                return new FingerprintDataProviderResult(DataProviderReturnCode.NotSupported);
            }

            dataSink.AddData(s_MC7DataStart);
            dataSink.AddData(opnsRuntimeBinaryRaw.Item2);
            dataSink.AddData(s_MC7DataEnd);

            // Runs after the runtime section has been added. A NotSupported result here therefore
            // leaves that section in the sink.
            var alarmingData = GetAlarmingData(ComputationContext.Container);
            if (alarmingData.Item1 != DataProviderReturnCode.Valid)
            {
                return new FingerprintDataProviderResult(DataProviderReturnCode.NotSupported);
            }
            // Null means alarming is off or unavailable. The alarm section, markers included, is
            // then omitted entirely.
            if (alarmingData.Item2 != null)
            {
                dataSink.AddData(s_AlarmDataStart);
                dataSink.AddData(alarmingData.Item2);
                dataSink.AddData(s_AlarmDataEnd);
            }

            return new FingerprintDataProviderResult(DataProviderReturnCode.Success);
        }

        private Tuple<DataProviderReturnCode, byte[]> GetRuntimeBinaryRawData()
        {
            // The temporary sink is disposed on every path, including the early NotSupported
            // return.
            using (var dataSink = ComputationContext.Infrastructure.CreateDataSink(ComputationContext.Container.ContainerConfiguration, ComputationContext))
            {
                // Providers run in the order yielded, and that order defines the byte layout. The
                // first failure stops the loop, so later providers are never called.
                foreach (var provider in GetNeccessaryDataProviders())
                {
                    var dataProviderResult = provider(dataSink);
                    if (!dataProviderResult.IsDataValid || !dataProviderResult.IsSupported)
                    {
                        return Tuple.Create(DataProviderReturnCode.NotSupported, default(byte[]));
                    }
                }
                return Tuple.Create(DataProviderReturnCode.Valid, dataSink.ComputeRawData());
            }
        }

        /// <summary>
        /// Order must stay stable: code parts first, then configured types, then start values. A
        /// block matching none of the conditions yields no providers and gets the raw data of an
        /// empty sink.
        /// </summary>
        private IEnumerable<Func<IFingerprintDataSink, FingerprintDataProviderResult>> GetNeccessaryDataProviders()
        {
            if (Block is ICodeBlock)
            {
                if (Block is IPlusCodeBlock) //Plus logic block -> use plus structures
                {
                    yield return ProvideImmediateLongTableData;
                    yield return ProvideCalleeListData;
                    yield return ProvidePlusCodeBinaryData;
                }
                else //classic logic block -> use classic structures.
                {
                    yield return ProvideClassicCodeBinaryData;
                }
            }

            // Depends only on the PLC, so non-code blocks on a Plus PLC also contribute configured
            // types.
            if (Block.PLC.IsPlusPLC)
            {
                yield return ProvideInterfaceConfiguredTypesData;
            }

            if (RawCoreObject.IsTypeOf(Siemens.Welrator.Lang.Model.Blocks.DataBlockData.FullName))
            {
                yield return ProvideInterfaceStartValueBlobData;
            }
        }

        /// <summary>
        /// The end marker is appended even when the sublevel fails. The caller then discards the
        /// whole temporary sink.
        /// </summary>
        private FingerprintDataProviderResult ProvideImmediateLongTableData(IFingerprintDataSink dataSink)
        {
            var immLongTableDataProviderResult = ProvideSublevelRuntimeData(dataSink, Block, "MC7Plus", "ImmLongTable");
            dataSink.AddData(s_ImmLongTabletEndMarker);
            return immLongTableDataProviderResult;
        }

        private FingerprintDataProviderResult ProvideCalleeListData(IFingerprintDataSink dataSink)
        {
            var calleeListDataProviderResult = ProvideSublevelRuntimeData(dataSink, Block, "MC7Plus", "CalleeList");
            dataSink.AddData(s_CalleeListEndMarker);
            return calleeListDataProviderResult;
        }

        private FingerprintDataProviderResult ProvidePlusCodeBinaryData(IFingerprintDataSink dataSink)
        {
            var plusCodeBinaryProviderResult = ProvideSublevelRuntimeData(dataSink, Block, "MC7Plus", "CodeBinary");
            dataSink.AddData(s_BinaryEndMarker);
            return plusCodeBinaryProviderResult;
        }

        private FingerprintDataProviderResult ProvideClassicCodeBinaryData(IFingerprintDataSink dataSink)
        {
            var classicCodeBinaryProviderResult = ProvideSublevelRuntimeData(dataSink, Block, "MC7Classic", "CodeBinary");
            dataSink.AddData(s_BinaryEndMarker);
            return classicCodeBinaryProviderResult;
        }

        private FingerprintDataProviderResult ProvideInterfaceConfiguredTypesData(IFingerprintDataSink dataSink)
        {
            // Interface data is read from RawCoreObject, while code data is read from Block.
            var dataProviderResult = ProvideSublevelRuntimeData(dataSink, RawCoreObject, "Interface", "ConfiguredTypes");
            if (dataProviderResult.IsDataValid)
            {
                // A valid but unsupported result means there is nothing to add. It counts as
                // success and writes no end marker, so such blocks do not fail the computation.
                if (!dataProviderResult.IsSupported)
                {
                    return new FingerprintDataProviderResult(DataProviderReturnCode.Success);
                }
                dataSink.AddData(s_InterfaceConfiguredTypesEndMarker);
            }
            // An invalid result is returned unchanged and without a marker, which makes the caller
            // abort.
            return dataProviderResult;
        }

        private FingerprintDataProviderResult ProvideInterfaceStartValueBlobData(IFingerprintDataSink dataSink)
        {
            var startValueDataProviderResult = ProvideSublevelRuntimeData(dataSink, RawCoreObject, "Interface", "ValueBlob");
            dataSink.AddData(s_InterfaceStartValueBlobEndMarker);
            return startValueDataProviderResult;
        }

        /// <summary>
        /// Get the alarm version number of the block. If alarming is not supported, return null.
        /// The alarming data is not part of the interface fingerprint, but a complete extra provider function,
        /// since it is needed in all include levels (including FingerprintIncludeLevels.OnlyTransportRelevantData)
        /// </summary>
        /// <param name="container">The compute fingerprint container for the current block.</param>
        /// <returns>the byte[] or null, if the alarming is not needed/supported.</returns>
        private static Tuple<DataProviderReturnCode, byte[]> GetAlarmingData(IFingerprintContainer container)
        {
            // Requested from the container rather than from this block's interface data, so it is
            // available at every include level.
            var alarming = container.ComputeFingerprint(new FingerprintId("AlarmVersion"));
            if (alarming == null || !alarming.IsEnabled) //the requested fingerprint is not available.
            {
                //if the fingerprint is not available, the alarming is turned off and there is no alarming data available anymore
                return Tuple.Create(DataProviderReturnCode.Valid, default(byte[]));
            }
            else if (!alarming.IsValid)
            {
                //if the fingerprint is available but not valid, the data is not supported
                return Tuple.Create(DataProviderReturnCode.NotSupported, default(byte[]));
            }
            return Tuple.Create(DataProviderReturnCode.Valid, alarming.RawData); //if the fingerprint is available analyse it further
        }

        /// <summary>
        /// Provide the fingerprint data, for a given level and subtype.
        /// </summary>
        /// <param name="dataSink">The IFingerprintDataSink to which the fingerprint-data should get added</param>
        /// <param name="rawObject">The corresponding odbject</param>
        /// <param name="subLevel">the runtime sublevel, e.g. "MC7Plus" </param>
        /// <param name="detail">The detail information, e.g. "CodeBinary" </param>
        /// <returns>A FingerprintDataProviderResult containing the information wether fingerprint computation was successfull.</returns>
        private FingerprintDataProviderResult ProvideSublevelRuntimeData(IFingerprintDataSink dataSink, object rawObject, string subLevel, string detail)
        {
            // Level path is "Runtime", then subLevel, then detail, for example
            // "Runtime"/"MC7Plus"/"CodeBinary".
            FingerprintDataProviderResult result;
            var interfaceLevel = new ConfigurationLevels("Runtime", subLevel, detail);
            var config = new ConfigurationData(interfaceLevel, rawObject);

            IFingerprintDataSource rawDataSource = ComputationContext.Infrastructure.CreateDataSource(config, ComputationContext);
            // No registered source for this level counts as NotSupported, which aborts the whole
            // runtime fingerprint.
            if (rawDataSource == null)
            {
                result = new FingerprintDataProviderResult(DataProviderReturnCode.NotSupported);
            }
            else
            {
                result = rawDataSource.ProvideData(dataSink);
            }
            return result;
        }
    }
}
