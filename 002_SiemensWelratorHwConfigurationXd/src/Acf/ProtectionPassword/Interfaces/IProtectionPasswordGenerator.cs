/*
 * GetPassword turns a plain string into a byte array, SetPassword stores a value under a named
 * attribute, and ResetAllPasswords takes no input and acts on all passwords at once.
 */
using System.Windows.Forms;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.CommonServices.Logging;
using Siemens.Welrator.HwConfiguration.Basics.Basics;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ProtectionPassword.Interfaces
{
    interface IProtectionPasswordGenerator
    {
        void SetPassword(string attributeName, string passwordValue);
        byte[] GetPassword(string passwordValue);
        void ResetAllPasswords();
    }
}
