using Siemens.Automation.DomainModel;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.NewSymbolService
{
    /// <summary>
    /// The first address of each global area, as a new tag is proposed with it, written in the given mnemonic:
    /// German (and Siemens) names inputs "E" and counters "Z", the international one "I" and "C".
    /// </summary>
    internal sealed class DefaultAddressProvider : IDefaultAddressProvider
    {
        private readonly bool m_IsGerman;

        public DefaultAddressProvider(Mnemonic mnemonic)
        {
            m_IsGerman = mnemonic == Mnemonic.German || mnemonic == Mnemonic.Siemens;
        }

        public string DefaultInputAddress => m_IsGerman ? "%E0.0" : "%I0.0";

        public string DefaultMemoryAddress => "%M0.0";

        public string DefaultTimerAddress => "%T0";

        public string DefaultCounterAddress => m_IsGerman ? "%Z0" : "%C0";
    }
}
