/*
 * Sets the password of a classic PLC's access level from a SecureString, reporting success as a
 * bool.
 */
using System.Security;
using System.Text;
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.ProtectionGrid.ClassicPlc
{
    internal interface IInternalClassicPlcProtectionDataAccess
    {
        bool SetAccessLevelPassword(SecureString password);
    }
}
