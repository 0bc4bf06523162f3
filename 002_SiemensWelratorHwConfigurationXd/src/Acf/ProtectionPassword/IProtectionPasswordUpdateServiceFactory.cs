/*
 * Declares how callers obtain the password update service for a CPU: they pass its common core
 * object and receive the service bound to it.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ProtectionPassword.Interfaces;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ProtectionPassword
{
    internal interface IProtectionPasswordUpdateServiceFactory
    {
        IProtectionPasswordUpdateService GetPasswordUpdateService(ICoreObject cpuCommon);
    }
}
