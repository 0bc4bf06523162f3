/*
 * Writes the attribute that protects all PLC configuration data on a CPU common object, and takes
 * part in attaching to a working context. Attach only checks that a context is given and keeps
 * nothing from it, so the role holds no state between calls.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.MasterSecret;
using System;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.MasterSecret.DataAccess
{
    internal class MasterSecretOperationRole : IMasterSecretOperationRole, IAttachable
    {
        bool IAttachable.Attach(IWorkingContext workingContext)
        {
            if (workingContext is null)
            {
                throw new ArgumentNullException(nameof(workingContext));
            }

            return true;
        }
        void IAttachable.PostAttach() { }

        bool IMasterSecretOperationRole.SetProtectionOfAllConfiguration(bool protectionOfAllConfiguration, ICoreObject cpuCommon)
        {
            if (cpuCommon is null)
            {
                throw new ArgumentNullException(nameof(cpuCommon));
            }

            // Turns the core object into its config object and returns true only when the
            // attribute write reports an okay access code.
            return cpuCommon.GetConfigObject().AttributeAccess.SetAnyAttribute(AttributeNames.ProtectAllPLCConfigurationData, protectionOfAllConfiguration).IsOkay;
        }
    }
}
