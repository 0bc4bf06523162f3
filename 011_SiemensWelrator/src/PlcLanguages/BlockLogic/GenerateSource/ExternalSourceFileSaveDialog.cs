using System.Windows.Forms;
using Siemens.Welrator.PlcLanguages.Utilities;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.GenerateSource
{
  /// <summary>
  /// Implementation of ISaveFileDialog that represents a save dialog for external sources
  /// </summary>
  class ExternalSourceFileSaveDialog : ISaveFileDialog
  {
    /// <summary>
    /// Wraps a Windows Forms SaveFileDialog so callers depend only on ISaveFileDialog; this wrapper
    /// owns the dialog and disposes it.
    /// </summary>
    private readonly SaveFileDialog m_Dialog;

    /// <summary>
    /// Ctor
    /// </summary>
    /// <param name="dialog"></param>
    public ExternalSourceFileSaveDialog(SaveFileDialog dialog)
    {
      m_Dialog = dialog;
    }

    /// <summary>
    /// Get the filename, that was saved by the user through this dialog
    /// </summary>
    public string FileName
    {
      get
      {
        return m_Dialog.FileName;
      }
    }

    /// <summary>
    /// Dispose the dialog properly
    /// </summary>
    public void Dispose()
    {
      m_Dialog.Dispose();
    }

    /// <summary>
    /// Initializes the File Save Dialog
    /// </summary>
    /// <param name="initialPath">Path to which Dialog should point at the beginning</param>
    /// <param name="fileName">Default filename save should offer</param>
    /// <param name="fileExtension">The default filename extension this file should have</param>
    /// <param name="filter">File filter for the save dialog</param>
    public void Initialize(string initialPath, string fileName, string fileExtension, string filter)
    {
      // The target file may not exist yet, but its folder must; RestoreDirectory keeps the process
      // working directory unchanged after the dialog closes.
      m_Dialog.CheckFileExists = false;
      m_Dialog.DefaultExt = fileExtension;
      m_Dialog.FileName = fileName;
      m_Dialog.RestoreDirectory = true;
      m_Dialog.CheckPathExists = true;
      m_Dialog.Filter = filter;

      // With no initial path the dialog keeps its own default folder.
      if (!string.IsNullOrEmpty(initialPath))
      {
          m_Dialog.InitialDirectory = initialPath;
      }
    }

    /// <summary>
    /// Show the actual Dialog
    /// </summary>
    /// <returns></returns>
    public DialogResult ShowDialog()
    {
      return m_Dialog.ShowDialog();
    }
  }
}
