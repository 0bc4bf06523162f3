/*
 * Feeds the runtime binary sections of a PLC block into a fingerprint data sink.
 * RuntimeFingerprintDataSourceBase resolves the business-logic block from the raw core object and
 * lets derived classes provide data only while that block exists and is unchanged.
 * STEP7BinaryRawDataSource picks the sections that apply to the kind of block and asks a
 * caller-supplied factory for a data source for each Runtime/sublevel/detail configuration. After
 * a section it appends a fixed four-byte end marker, which keeps adjacent sections distinct in the
 * hashed stream. The order in which sections are yielded is the order in which their bytes reach
 * the sink.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.PlcLanguages.Fingerprints;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IPI;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.BlockLogic.Core;
using Siemens.Welrator.PlcLanguages.BlockLogic.Fingerprint.Runtime;
using Siemens.Welrator.PlcLanguages.BlockLogic.Core.BlockContextual.LogicBlock;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using System.ComponentModel.Design;
using Siemens.Automation.AdvancedProtection;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.PlcLanguages.StaticPortInterface;
using Siemens.Automation.DataExchange;
using Siemens.Welrator.PlcLanguages.KnowHowProtectionInteraction;
using Siemens.Welrator.PlcLanguages.StaticPortData;
using Siemens.Welrator.Lang.SwTarget.Library;
using Siemens.Automation.ObjectFrame.Library;
using Siemens.Automation.Opns.ObjectModel;
using Siemens.Welrator.PlcLanguages.BlockLibraryInteraction;
using Siemens.Automation.ReleaseManagement;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Fingerprint.Runtime
{
    /// <summary>
    /// Abstract class for runtime data to hash
    /// The layout of the different runtime structs are described in MC7 Plus
    /// </summary>
    internal abstract class RuntimeFingerprintDataSourceBase : IFingerprintDataSource
    {
        private readonly ICoreObject m_RawCoreObject;
        private readonly IIECPLObject m_Block;
        private readonly IFingerprintComputationContext m_ComputationContext;

        public RuntimeFingerprintDataSourceBase(ICoreObject rawCoreObject, IFingerprintComputationContext computationContext)
        {
            m_RawCoreObject = rawCoreObject;
            // The lookup result is cast with as, so a block that is not an IIECPLObject leaves
            // Block null and IsFingerprintComputable false.
            m_Block = IecplUtilitiesFacade.Instance.GetBusinessLogicBlock(m_RawCoreObject) as IIECPLObject;
            this.m_ComputationContext = computationContext;
        }

        FingerprintDataProviderResult IFingerprintDataSource.ProvideData(IFingerprintDataSink dataSink)
        {
            // Derived ProvideData runs only after this guard, so implementations can rely on Block
            // being non-null and in the Original change state.
            if (!this.IsFingerprintComputable)
            {
                return new FingerprintDataProviderResult(DataProviderReturnCode.NoDataProviderAvailable);
            }
            return ProvideData(dataSink);
        }

        protected abstract FingerprintDataProviderResult ProvideData(IFingerprintDataSink dataSink);

        protected ICoreObject RawCoreObject => m_RawCoreObject;

        protected IIECPLObject Block => m_Block;

        protected IFingerprintComputationContext ComputationContext => m_ComputationContext;

        /// <summary>
        /// Any change state other than Original makes the fingerprint non-computable, and the
        /// caller then gets NoDataProviderAvailable.
        /// </summary>
        protected bool IsFingerprintComputable => Block is not null && Block.CurrentChangeState == ChangeState.Original;
    }

    internal sealed class STEP7BinaryRawDataSource
    {
        /// <summary>
        /// Each section type has its own end marker, written into the sink after that section's
        /// data as a delimiter.
        /// </summary>
        private static readonly byte[] s_ImmLongTabletEndMarker = { 0x91, 0x79, 0xfd, 0x36 };
        private static readonly byte[] s_InterfaceStartValueBlobEndMarker = { 0xa1, 0x2b, 0x49, 0x93 };
        private static readonly byte[] s_InterfaceConfiguredTypesEndMarker = { 0xd4, 0x77, 0xa5, 0xbc };
        private static readonly byte[] s_CalleeListEndMarker = { 0xde, 0x17, 0xb3, 0xa2 };
        private static readonly byte[] s_BinaryEndMarker = { 0xc1, 0xa5, 0x51, 0xf0 };

        private readonly ICoreObject m_RawCoreObject;
        private readonly IIECPLObject m_Block;
        /// <summary>
        /// Supplied by the caller; maps a configuration of levels plus a raw object to a data
        /// source, or to null when none exists.
        /// </summary>
        private readonly Func<ConfigurationData, IFingerprintDataSource> DataSourceCreator;

        public STEP7BinaryRawDataSource(ICoreObject rawCoreObject, Func<ConfigurationData, IFingerprintDataSource> dataSourceCreatorFunc)
        {
            m_RawCoreObject = rawCoreObject;
            m_Block = IecplUtilitiesFacade.Instance.GetBusinessLogicBlock(m_RawCoreObject) as IIECPLObject;
            DataSourceCreator = dataSourceCreatorFunc;
        }

        internal DataProviderReturnCode AddData(IFingerprintDataSink dataSink)
        {
            // The provider sequence is lazy, so returning on the first failure also skips every
            // later provider, while data already written to the sink stays there.
            foreach (var dataProvider in GetNeccessaryDataProviders())
            {
                var result = dataProvider(dataSink);

                // A single invalid or unsupported section aborts the whole binary contribution
                // with NoDataProviderAvailable.
                if (!result.IsDataValid || !result.IsSupported)
                {
                    return DataProviderReturnCode.NoDataProviderAvailable;
                }
            }

            return DataProviderReturnCode.DataProviderExecuted;
        }

        private IEnumerable<Func<IFingerprintDataSink, FingerprintDataProviderResult>> GetNeccessaryDataProviders()
        {
            // Plus code blocks yield the immediate long table, callee list and code binary in that
            // order, and other code blocks yield only the classic code binary.
            if (m_Block is ICodeBlock)
            {
                if (m_Block is IPlusCodeBlock)
                {
                    yield return ProvideImmediateLongTableData;
                    yield return ProvideCalleeListData;
                    yield return ProvidePlusCodeBinaryData;
                }
                else
                {
                    yield return ProvideClassicCodeBinaryData;
                }
            }

            // These two sections are added whatever the block kind: Plus PLCs add the configured
            // interface types and data-block core objects add the start value blob. Both are read
            // from the raw core object rather than the block.
            if (m_Block.PLC.IsPlusPLC)
            {
                yield return ProvideInterfaceConfiguredTypesData;
            }

            if (m_RawCoreObject.IsTypeOf(DataBlockData.FullName))
            {
                yield return ProvideInterfaceStartValueBlobData;
            }
        }

        private FingerprintDataProviderResult ProvideImmediateLongTableData(IFingerprintDataSink dataSink)
        {
            var providerResult = ProvideSublevelRuntimeData(dataSink, m_Block, "MC7Plus", "ImmLongTable");
            // The marker is appended whatever the provider returned, even when no data source was
            // found.
            dataSink.AddData(s_ImmLongTabletEndMarker);
            return providerResult;
        }

        private FingerprintDataProviderResult ProvideCalleeListData(IFingerprintDataSink dataSink)
        {
            var providerResult = ProvideSublevelRuntimeData(dataSink, m_Block, "MC7Plus", "CalleeList");
            dataSink.AddData(s_CalleeListEndMarker);
            return providerResult;
        }

        private FingerprintDataProviderResult ProvidePlusCodeBinaryData(IFingerprintDataSink dataSink)
        {
            var providerResult = ProvideSublevelRuntimeData(dataSink, m_Block, "MC7Plus", "CodeBinary");
            dataSink.AddData(s_BinaryEndMarker);
            return providerResult;
        }

        private FingerprintDataProviderResult ProvideClassicCodeBinaryData(IFingerprintDataSink dataSink)
        {
            var providerResult = ProvideSublevelRuntimeData(dataSink, m_Block, "MC7Classic", "CodeBinary");
            dataSink.AddData(s_BinaryEndMarker);
            return providerResult;
        }

        private FingerprintDataProviderResult ProvideInterfaceConfiguredTypesData(IFingerprintDataSink dataSink)
        {
            var providerResult = ProvideSublevelRuntimeData(dataSink, m_RawCoreObject, "Interface", "ConfiguredTypes");

            // An invalid result is returned unchanged and without a marker, so AddData stops at
            // this section.
            if (providerResult.IsDataValid)
            {
                // A valid but unsupported result is not treated as a failure here: it is reported
                // as DataProviderExecuted, and no end marker is written.
                if (!providerResult.IsSupported)
                    return new FingerprintDataProviderResult(DataProviderReturnCode.DataProviderExecuted);
                dataSink.AddData(s_InterfaceConfiguredTypesEndMarker);
            }

            return providerResult;
        }

        private FingerprintDataProviderResult ProvideInterfaceStartValueBlobData(IFingerprintDataSink dataSink)
        {
            var providerResult = ProvideSublevelRuntimeData(dataSink, m_RawCoreObject, "Interface", "ValueBlob");
            dataSink.AddData(s_InterfaceStartValueBlobEndMarker);
            return providerResult;
        }

        private FingerprintDataProviderResult ProvideSublevelRuntimeData(IFingerprintDataSink dataSink, object rawObject, string subLevel, string detail)
        {
            // Every section is addressed by a three-level path under Runtime, e.g.
            // Runtime/MC7Plus/CodeBinary for Plus code blocks.
            var configLevels = new ConfigurationLevels("Runtime", subLevel, detail);
            var configData = new ConfigurationData(configLevels, rawObject);

            var dataSource = DataSourceCreator(configData);

            if (dataSource != null)
            {
                return dataSource.ProvideData(dataSink);
            }

            // A missing data source is reported like a failed one, which makes AddData stop.
            return new FingerprintDataProviderResult(DataProviderReturnCode.NoDataProviderAvailable);
        }
    }
}
