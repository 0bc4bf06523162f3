using Siemens.Automation.DomainModel;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame
{
    /// <summary>
    /// Provides functionality which is common for all language components.
    /// </summary>
    public interface ILanguageComponent
    {
        /// <summary>
        /// Removes the messages this component has shown.
        /// </summary>
        void RemoveMessages();
        ProgrammingLanguage ProgrammingLanguage { get; set; }
        Mnemonic MnemonicMode { get; set; }
    }
}
