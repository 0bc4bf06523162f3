namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    using Siemens.Automation.DomainModel;
    using Siemens.Welrator.Lang.ValueFormatting;

    /// <summary>
    /// Mnemonic provider that always gives the mnemonic it was created with.
    /// </summary>
    internal class ConstantMnemonicProvider : IMnemonicProvider
    {
        private readonly Mnemonic m_Mnemonic;

        public ConstantMnemonicProvider(Mnemonic mnemonic)
        {
            m_Mnemonic = mnemonic;
        }

        public Mnemonic GetMnemonic()
        {
            return m_Mnemonic;
        }
    }
}
