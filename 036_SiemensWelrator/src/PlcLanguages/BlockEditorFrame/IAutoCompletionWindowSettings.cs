using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame
{
    /// <summary>
    /// Provides functionality to load and save <seealso cref="IAutoCompletionSessionInfo"/> objects to the
    /// <seealso cref="IAutoCompletionWindowSettings"/>
    /// </summary>
    public interface IAutoCompletionWindowSettings
    {
        /// <summary>
        /// Store copies values from the session info into the settings, and Load fills the given
        /// instance instead of returning a new one.
        /// </summary>
        void StoreSettings(Siemens.Automation.UI.Controls.AutoCompletionSessionInfo sessionInfo);
        void LoadSettings(Siemens.Automation.UI.Controls.AutoCompletionSessionInfo sessionInfo);
    }
}
