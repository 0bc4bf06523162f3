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
    }
}
