/*
 * Reads the current mnemonic, and changes it either as the stored user setting or only
 * temporarily.
 */
using Siemens.Automation.DomainModel;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    [PublicUse]    
    public interface IMnemonicSettingProvider
    {
        Mnemonic CurrentMnemonic { get; }
        void ChangeMnemonicUserSetting(Mnemonic mnemonic);
        void SetCurrentMnemonicTemporarily(Mnemonic mnemonic);
    }
}
