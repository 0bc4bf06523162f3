using Siemens.Automation.DomainModel;
using Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling;
using Siemens.Welrator.Lang.Platform.DOLInternal.ConstantValueHandling;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.Lang.Infrastructure.DI.ConstantValueHandling
{
    /// <summary>
    /// Builds the constant-value parser factory: its parsers hand the value to the block logic's
    /// init-value parser (the TIA parser with the parser's own mnemonic, the IEC one with the IEC
    /// mnemonic) and give its result as a constant-value info.
    /// </summary>
    internal static class ConstantValueParserFactoryBootstrap
    {
        public static IConstantValueParserFactory CreateConstantValueParserFactory()
        {
            return new ConstantValueParserFactory();
        }

        private sealed class ConstantValueParserFactory : IConstantValueParserFactory
        {
            public IConstantValueParser CreateConstantValueParser()
            {
                return new ConstantValueParser(Mnemonic.AWL);
            }

            public IConstantValueParser CreateConstantValueParserWithTIACommonParser()
            {
                return new ConstantValueParser(Mnemonic.AWL);
            }

            public IConstantValueParser CreateConstantValueParserWithIECCommonParser()
            {
                return new ConstantValueParser(Mnemonic.IEC);
            }
        }

        private sealed class ConstantValueParser : IConstantValueParser
        {
            private readonly Parser m_Parser;

            public ConstantValueParser(Mnemonic mnemonic)
            {
                m_Parser = new Parser(mnemonic, true);
            }

            /// <summary>
            /// Undef as expected type lets the parser take the type the value names. A value the
            /// parser refuses gives WrongFormatOfValue.
            /// </summary>
            public ConstantValueParserResult Parse(string value, TypeClass expectedType = TypeClass.Undef)
            {
                IInitInfo initInfo;
                bool parsed;
                // The parser is not reentrant.
                m_Parser.Lock();
                try
                {
                    parsed = expectedType == TypeClass.Undef
                        ? m_Parser.InitValue(value, out initInfo)
                        : m_Parser.InitValue(value, expectedType, out initInfo);
                }
                finally
                {
                    m_Parser.Unlock();
                }
                return parsed && initInfo != null
                    ? new ConstantValueParserResult(ConstantValueParserError.None, new ConstantValueInfo(value, initInfo))
                    : new ConstantValueParserResult(ConstantValueParserError.WrongFormatOfValue, null);
            }
        }

        private sealed class ConstantValueInfo : IConstantValueInfo
        {
            private readonly IInitInfo m_InitInfo;

            public ConstantValueInfo(string rawString, IInitInfo initInfo)
            {
                RawString = rawString;
                m_InitInfo = initInfo;
            }

            public string RawString { get; }

            public string ValueString
            {
                get { return m_InitInfo.ValueString; }
            }

            public TypeClass DataType
            {
                get { return m_InitInfo.DataType; }
            }
        }
    }
}
