/*
 * Adapts a mnemonic setting provider to the value formatter's IMnemonicProvider.
 */
using Siemens.Automation.DomainModel;
using Siemens.Welrator.Lang.ValueFormatting;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    internal class ValueFormatterMnemonicProvider : IMnemonicProvider
    {
        private readonly IMnemonicSettingProvider m_Provider;

        public ValueFormatterMnemonicProvider(IMnemonicSettingProvider provider)
        {
            m_Provider = provider;
        }

        /// <summary>
        /// Reads the setting on every call, so a changed mnemonic shows up in later calls.
        /// </summary>
        public Mnemonic GetMnemonic()
        {
            return m_Provider.CurrentMnemonic;
        }
    }
}
