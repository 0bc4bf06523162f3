/*
 * Creates value formatters, either for one fixed mnemonic or from a mnemonic provider and a symbol
 * provider, and supplies defaults for both providers. The default mnemonic provider reads the
 * current mnemonic from the working context's parser utilities service. The default symbol
 * provider is a NullSymbolProvider.
 */
using System;
using Siemens.Automation.DomainModel;
using Siemens.Welrator.Lang.ValueFormatting;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    internal class ValueFormatterFactoryDlc : DlcBase, IValueFormatterFactory
    {
        public IValueFormatter CreateValueFormatter(Mnemonic mnemonic)
        {
            return new ValueFormatter(mnemonic);
        }

        public IValueFormatter CreateValueFormatter(IMnemonicProvider mnemonicProvider, ISymbolProvider symbolProvider)
        {
            // Both providers are required; either one being null throws before any formatter is
            // built.
            if (mnemonicProvider == null)
            {
                throw new ArgumentNullException("mnemonicProvider");
            }
            if (symbolProvider == null)
            {
                throw new ArgumentNullException("symbolProvider");
            }
            return new ValueFormatter(mnemonicProvider, symbolProvider);
        }

        /// <summary>
        /// Each call builds fresh default providers, so the formatter follows the mnemonic setting
        /// of the working context.
        /// </summary>
        public IValueFormatter CreateValueFormatter()
        {
            return CreateValueFormatter(GetDefaultMnemonicProvider(), GetDefaultSymbolProvider());
        }

        public IMnemonicProvider GetDefaultMnemonicProvider()
        {
            return new ValueFormatterMnemonicProvider(GetMnemonicSettingProvider());
        }

        public ISymbolProvider GetDefaultSymbolProvider()
        {
            return new NullSymbolProvider();
        }

        private IMnemonicSettingProvider GetMnemonicSettingProvider()
        {
            // The parser utilities service is used as the mnemonic setting source and is looked up
            // on every call.
            return WorkingContextExtensionFacade.Instance.GetCommonService<IParserUtilities>(WorkingContext);
        }
    }
}
