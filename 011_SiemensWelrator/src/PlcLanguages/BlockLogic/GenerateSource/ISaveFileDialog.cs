using System.Windows.Forms;
namespace Siemens.Welrator.PlcLanguages.BlockLogic.GenerateSource
{
    /// <summary>
    /// Save file dialog behind an interface so it can be replaced.
    /// </summary>
    internal interface ISaveFileDialog
    {
        /// <summary>
        /// Must be called before ShowDialog.
        /// </summary>
        void Initialize(string initialPath, string fileName, string fileExtension, string filter);
        DialogResult ShowDialog();
        string FileName { get; }
    }

    /// <summary>
    /// Openness runs without a user interface; GUI shows dialogs.
    /// </summary>
    internal enum UIMode
    {
        Openness,
        GUI,
        // Members the loader, online and Openness code names (aliases of the same members, or values after the highest).
        WithDialogsAndUserInteractionAndRunInCommandProcessor = 2,
    }    
}
