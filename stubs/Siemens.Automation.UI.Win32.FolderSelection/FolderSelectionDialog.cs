// Stands in for the host framework's Siemens.Automation.UI.Win32.FolderSelection class FolderSelectionDialog, as the
// S7-1500 trace names it: a folder picker (here WinForms' FolderBrowserDialog) that gives the path chosen.
using System;
using System.Windows.Forms;

namespace Siemens.Automation.UI.Win32.FolderSelection
{
    public class FolderSelectionDialog : IDisposable
    {
        private readonly FolderBrowserDialog m_Dialog = new FolderBrowserDialog();

        public string SelectedPath
        {
            get { return m_Dialog.SelectedPath; }
            set { m_Dialog.SelectedPath = value ?? string.Empty; }
        }

        public DialogResult ShowDialog(IWin32Window owner) => m_Dialog.ShowDialog(owner);

        public void Dispose() => m_Dialog.Dispose();
    }
}
