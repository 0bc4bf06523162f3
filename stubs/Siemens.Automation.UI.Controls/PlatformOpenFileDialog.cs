// Stands in for the host framework's Siemens.Automation.UI.Controls class PlatformOpenFileDialog: the platform's file-open
// dialog, here the WinForms one it wraps.
namespace Siemens.Automation.UI.Controls
{
    public class PlatformOpenFileDialog
    {
        private readonly System.Windows.Forms.OpenFileDialog m_Dialog = new System.Windows.Forms.OpenFileDialog();

        public string Title { get => m_Dialog.Title; set => m_Dialog.Title = value; }

        public string Filter { get => m_Dialog.Filter; set => m_Dialog.Filter = value; }

        public bool Multiselect { get => m_Dialog.Multiselect; set => m_Dialog.Multiselect = value; }

        public bool CheckFileExists { get => m_Dialog.CheckFileExists; set => m_Dialog.CheckFileExists = value; }

        /// <summary>The file chosen.</summary>
        public string FileName => m_Dialog.FileName;

        public System.Windows.Forms.DialogResult ShowDialog() => m_Dialog.ShowDialog();
    }
}
