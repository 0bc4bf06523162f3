/*
 * Builds the protection view of one newer-kind PLC from its IHwTarget, giving access to its level
 * and passwords.
 */
using System;
using Siemens.Automation.Basics;
using Siemens.Automation.DomainObject.ObjectFrameLegacy;
using Siemens.Automation.DomainObject;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Services.DomainObject;
using Siemens.Welrator.HwConfiguration.Basics;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.PlcProtection
{
    internal interface IPlusPlcProtectionFactory
    {
        IPlusPlcProtection Create(IHwTarget plusPlc);
    }
}
