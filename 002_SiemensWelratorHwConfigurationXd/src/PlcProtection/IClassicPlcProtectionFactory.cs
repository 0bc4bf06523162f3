/*
 * Builds the protection view of one classic PLC from its IHwTarget, through which its access level
 * is read and set.
 */
using System;
using Siemens.Automation.Basics;
using Siemens.Automation.DomainObject.ObjectFrameLegacy;
using Siemens.Automation.DomainObject;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Services.DomainObject;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.PlcProtection
{
    internal interface IClassicPlcProtectionFactory
    {
        IClassicPlcProtection Create(IHwTarget classicPlc);
    }
}
