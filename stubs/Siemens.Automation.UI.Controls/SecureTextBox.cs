// Stand-in for the host framework: a text box for passwords that shows no characters.
namespace Siemens.Automation.UI.Controls
{
    public class SecureTextBox : System.Windows.Forms.TextBox
    {
        public SecureTextBox()
        {
            UseSystemPasswordChar = true;
        }
    }
}
