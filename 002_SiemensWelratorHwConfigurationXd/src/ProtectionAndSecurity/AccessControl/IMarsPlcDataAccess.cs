/*
 * Read-only flags for a PLC: whether it is a Mars PLC and whether it supports legacy access via
 * access level.
 */
using System;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.ProtectionAndSecurity.UMC;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.ProtectionAndSecurity.UMC.DataAccess
{
    internal interface IMarsPlcDataAccess
    {
        bool IsMarsPlc { get; }

        bool IsLegacyAccessViaAccessLevelSupported { get; }
    }
}
