// Stands in for the host framework's Siemens.Automation.UI.Controls class PlatformSaveFileDialog: the platform's file-save
// dialog, here the WinForms one it wraps.
namespace Siemens.Automation.UI.Controls
{
    public class PlatformSaveFileDialog
    {
        private readonly System.Windows.Forms.SaveFileDialog m_Dialog = new System.Windows.Forms.SaveFileDialog();

        public string Filter { get => m_Dialog.Filter; set => m_Dialog.Filter = value; }

        /// <summary>The file chosen.</summary>
        public string FileName => m_Dialog.FileName;

        public System.Windows.Forms.DialogResult ShowDialog() => m_Dialog.ShowDialog();
    }
}
