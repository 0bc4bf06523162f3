/*
 * Declares the one operation that sets whether all PLC configuration data of a CPU common module
 * are protected and reports success; SetupMasterSecretCommand uses it for encrypt-all items.
 */
using System;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.MasterSecret;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.MasterSecret.DataAccess
{
    internal interface IMasterSecretOperationRole
    {
        bool SetProtectionOfAllConfiguration(bool protectionOfAllConfiguration, ICoreObject cpuCommon);
    }
}
