/*
 * Carries the password from PasswordUserControl to its OnCompleted listeners. A null value leaves
 * Password null, which is how CancelClick signals a cancel.
 */
using System;
using System.Security;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ProtectionPassword.View
{
    public class PasswordEventArgs : System.EventArgs
    {
        private SecureString m_Password;

        public SecureString Password
        {
            get
            {
                return m_Password;
            }
        }

        public PasswordEventArgs(SecureString value)
        {
            if (value == null)
                return;

            m_Password = value;
        }
    }
}
