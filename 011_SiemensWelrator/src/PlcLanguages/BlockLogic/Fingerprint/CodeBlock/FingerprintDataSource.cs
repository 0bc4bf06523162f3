using System;
using Siemens.Welrator.PlcLanguages.Blocks.Toolbox;
using Siemens.Welrator.PlcLanguages.Fingerprints;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Automation.Features;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Fingerprint.CodeBlock
{
    /// <summary>
    /// A standard fingerprint data source provider.
    /// </summary>
    internal class FingerprintDataSource : IFingerprintDataSource
    {
        private readonly ICodeBlock m_CodeBlock;
        private readonly IFingerprintComputationContext m_Context;
        private const string c_CompileunitRootConfigLevel = "Compileunit";

        /// <summary>
        /// Constructs an instance of the <see cref="FingerprintDataSource"/> class.
        /// </summary>
        public FingerprintDataSource(
            ICodeBlock codeBlock,
            IFingerprintComputationContext context)
        {
            m_CodeBlock = codeBlock ?? throw new ArgumentNullException(nameof(codeBlock));
            m_Context = context ?? throw new ArgumentNullException(nameof(context));
        }

        /// <summary>
        /// Provides the specific fingerprint data of the assigned source.
        /// </summary>
        /// <param name="dataSink">Acts as a black box interface for data the data source may add.</param>
        /// <returns>
        /// Retrieves an information about the state of fingerprint generation with respect of the assigned source.
        /// </returns>
        /// <exception cref="ArgumentNullException"> A <c><see langword = "null"/></c> reference was passed in.</exception>
        public FingerprintDataProviderResult ProvideData(IFingerprintDataSink dataSink)
        {
            if (dataSink == null) throw new ArgumentNullException(nameof(dataSink));

            using (RegisterIdentManager())
            {
                return ProvideDataOfCompileUnits(dataSink);
            }
        }

        private IDisposable RegisterIdentManager()
        {
            return m_CodeBlock.IdentManager.Register(IdentManagerRegisterMode.ReadWrite);
        }

        private FingerprintDataProviderResult ProvideDataOfCompileUnits(IFingerprintDataSink dataSink)
        {
            foreach (var compileUnit in m_CodeBlock.CompileUnits)
            {
                var dataSourceFactory = compileUnit.GetLanguageService(typeof(IFingerprintDataSourceFactory)) as IFingerprintDataSourceFactory;
                if (dataSourceFactory == null)
                    return new FingerprintDataProviderResult(DataProviderReturnCode.OtherError);

                var dataSource = dataSourceFactory.CreateDataSource(
                    new ConfigurationData(new ConfigurationLevels(c_CompileunitRootConfigLevel, null, null), compileUnit), m_Context);

                var result = dataSource.ProvideData(dataSink);
                if (!result.IsDataValid || !result.IsSupported)
                    return result;
            }

            return new FingerprintDataProviderResult(DataProviderReturnCode.Ok);
        }
    }
}
