/*
 * Writes one security log entry about the CPU config object given, for an action and an event
 * type, with extra arguments for the message; it returns a bool. Because of params, callers may
 * pass zero or more arguments after the CPU object.
 */
using System.Resources;
using System;
using Siemens.Automation.Basics.Extensions;
using Siemens.Automation.Basics;
using Siemens.Automation.Security.AuditLog;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Services.SecurityLogging.Enum;
using Siemens.Welrator.HwConfiguration.Basics.Services.SecurityLogging;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.PlcProtection;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Resources;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.ProtectionGrid.SecurityLogging
{
    internal interface ISecurityMessageWriter
    {
        bool Log(string securityAction, EventType eventType, IConfigObject cpuConfigObject, params object[] additionalArguments);
    }
}
