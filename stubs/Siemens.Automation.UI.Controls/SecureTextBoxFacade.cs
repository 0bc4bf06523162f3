// Stand-in for the host framework: binds a secure text box to a property adapter.
using Siemens.Automation.Basics;
using System;
using System.Windows.Forms;

namespace Siemens.Automation.UI.Controls
{
    public class SecureTextBoxFacade
    {
        public SecureTextBoxFacade(SecureTextBox secureTextBox)
        {
            Control = secureTextBox;
        }

        public SecureTextBox Control { get; }

        protected virtual void DetachControlEvents(SecureTextBox control)
        {
        }
    }
}
