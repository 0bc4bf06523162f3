/*
 * Feeds the fingerprint sink with data describing one compile unit's network. An empty compile
 * unit and a loaded net without content both write the same one-byte m_EmptyNetworkData block. Any
 * other net is walked through NetElementProvider and NetReader, and the walker callback pushes
 * data into the sink via AddData, using the two resolvers given at construction. A net that cannot
 * be loaded returns ForwardFailureToInvoker and writes nothing to the sink.
 */
using System;
using Siemens.Welrator.Lang.FLDiagram.DOL.Fingerprint.Source.Impl.Common.DataSource;
using Siemens.Welrator.Lang.FLDiagram.DOL.Fingerprint.Source.Impl.Common.Reader;
using Siemens.Welrator.Lang.FLDiagram.DOL.Fingerprint.Source.Impl.NetBased.Content;
using Siemens.Welrator.Lang.FLDiagram.DOL.Fingerprint.Source.Impl.NetBased.ElementProvider;
using Siemens.Welrator.Lang.FLDiagram.DOL.Fingerprint.Source.Impl.NetBased.SemanticAwareNetReader;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Fingerprints;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Fingerprint.Source.Impl.NetBased.DataSource
{
    internal class NetFingerprintDataSource : IFingerprintDataSource
    {
        /// <summary>
        /// A single default-valued byte shared by every instance, written as the data for an empty
        /// network so that empty input still adds data to the sink.
        /// </summary>
        private static readonly byte[] m_EmptyNetworkData = new byte[1];

        private readonly ICompileUnit m_CompileUnit;
        private readonly Func<int, string> m_RefIdToStringResolver;
        private readonly Func<int, uint, string> m_AdditionalRefIdUIdResolver;

        /// <summary>
        /// All three arguments are required; any null throws ArgumentNullException.
        /// </summary>
        public NetFingerprintDataSource(ICompileUnit compileUnit, Func<int, string> refIdToStringResolver, Func<int, uint, string> additionalRefIdUIdResolver)
        {
            m_CompileUnit = compileUnit ?? throw new ArgumentNullException(nameof(compileUnit));
            m_RefIdToStringResolver = refIdToStringResolver ?? throw new ArgumentNullException(nameof(refIdToStringResolver));
            m_AdditionalRefIdUIdResolver = additionalRefIdUIdResolver ?? throw new ArgumentNullException(nameof(additionalRefIdUIdResolver));
        }

        public FingerprintDataProviderResult ProvideData(IFingerprintDataSink dataSink)
        {
            if(dataSink == null)
            {
                throw new ArgumentNullException(nameof(dataSink));
            }
            
            var netContent = new CompileUnitNetContent(m_CompileUnit);
            // The compile unit's own IsEmpty flag is checked before any net is loaded, so an empty
            // unit never reaches the caches or XML reading.
            if (netContent.IsEmptyCompileUnit)
            {
                dataSink.AddData(m_EmptyNetworkData);
                return new FingerprintDataProviderResult(DataProviderReturnCode.Success);
            }

            if (!netContent.TryInitializeNet())
            {
                return new FingerprintDataProviderResult(DataProviderReturnCode.ForwardFailureToInvoker);
            }

            // A net that loaded but holds only open-branch wires is marked the same way as an
            // empty compile unit, so both produce identical data.
            if(netContent.IsEmptyNet())
            {
                dataSink.AddData(m_EmptyNetworkData);
            }
            else
            {
                ProvideXmlData(netContent.Net, dataSink);
            }

            
            return new FingerprintDataProviderResult(DataProviderReturnCode.Success);
        }

        private void ProvideXmlData(DOL.DOLPrivate.FLDInterface.IFLDNet net, IFingerprintDataSink dataSink)
        {
            var netReaderImpl = new NetReader(new NetElementProvider(net));
            // Data reaches the sink only through the dataSink.AddData delegate passed to
            // LADXmlWalkerCallback, which also receives both resolvers.
            netReaderImpl.Read(new SemanticAwareCallbackXmlWalker(new LADXmlWalkerCallback(dataSink.AddData, m_RefIdToStringResolver, m_AdditionalRefIdUIdResolver)));
        }
    }
}
