// Stand-in for the host framework: a text box for passwords that shows no characters.
namespace Siemens.Automation.UI.Controls
{
    public class SecureTextBox : System.Windows.Forms.TextBox
    {
        public SecureTextBox()
        {
            UseSystemPasswordChar = true;
        }

        /// <summary>The entered text as a read-only secure string.</summary>
        public System.Security.SecureString SecureText
        {
            get
            {
                var secure = new System.Security.SecureString();
                foreach (char c in Text)
                    secure.AppendChar(c);
                secure.MakeReadOnly();
                return secure;
            }
        }

        private bool m_DisplayContextMenu = true;

        /// <summary>Whether a right click shows the context menu; without it the box shows an empty one (none).</summary>
        public bool DisplayContextMenu
        {
            get { return m_DisplayContextMenu; }
            set
            {
                m_DisplayContextMenu = value;
                ContextMenu = value ? null : new System.Windows.Forms.ContextMenu();
            }
        }
    }
}
