using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame
{
    /// <summary>
    /// provides functionality load and store <seealso cref="IAutoCompletionSessionInfo"/> objects.
    /// This persistence can optionally be shared between STL and BRIVOBEX editor
    /// </summary>
    public interface IAutoCompletionSessionInfoPersistence
    {
        /// <summary>
        /// Loads the stored session info. Store writes it back, and the same store may be shared
        /// between STL and BRIVOBEX.
        /// </summary>
        Siemens.Automation.UI.Controls.AutoCompletionSessionInfo Load();
        void Store(Siemens.Automation.UI.Controls.AutoCompletionSessionInfo sessionInfo);
    }
}
