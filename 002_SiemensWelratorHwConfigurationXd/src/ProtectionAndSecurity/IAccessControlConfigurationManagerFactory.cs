/*
 * Creates the access-control configuration manager of one CPU from that CPU's common module.
 */
using System;
using Siemens.Automation.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.ProtectionAndSecurity.AccessControl
{
    internal interface IAccessControlConfigurationManagerFactory
    {
        IAccessControlConfigurationManager Create( IConfigObject cpuCommonModule );
    }
}
