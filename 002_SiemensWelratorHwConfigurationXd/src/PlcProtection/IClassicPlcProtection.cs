/*
 * Holds a classic PLC's protection access level as a ClassicProtectionAccessLevel that callers can
 * both read and change.
 */
using System.Security;
using System.Text;
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.ProtectionGrid.ClassicPlc;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.PlcProtection
{
    internal interface IClassicPlcProtection
    {
        ClassicProtectionAccessLevel AccessLevel { get; set; }
    }
}
