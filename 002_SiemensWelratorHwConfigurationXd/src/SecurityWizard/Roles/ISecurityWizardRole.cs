/*
 * Queries that decide whether the master secret and the security wizard are supported for a PLC or
 * head module, that tell whether a device item is a CPU, and that find its controller.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Roles
{
    internal interface ISecurityWizardRole
    {
        bool GetIsMasterSecretSupported(ICoreObject plc);

        bool GetIsSecurityWizardSupported(ICoreObject headModule);

        ICoreObject GetController(ICoreObject deviceItem);

        bool IsCpu(ICoreObject deviceItem);
    }
}
