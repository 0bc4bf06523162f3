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
        // The mode 031's library document export runs its Openness command in (the command's "Parameters" name the file).
        WithDialogsAndUserInteractionAndRunInCommandProcessor = Openness,
    }    
}
