/*
 * Protection of a PLC of the newer kind: its current access level, a password per access level,
 * and whether the PLC counts as protected.
 */
using System.Collections.Generic;
using System.Security;
using System;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Basics;
using Siemens.Welrator.HwConfiguration.BusinessLogic.PkiContainer.UserStoreConfiguration;
using Siemens.Welrator.HwConfiguration.ModulesFramework;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.PlcProtection
{
    internal interface IPlusPlcProtection
    {
        PlusProtectionAccessLevel AccessLevel { get; set; }

        /// <summary>
        /// The level is passed explicitly, so it need not be the current AccessLevel; the bool
        /// reports whether the password was taken.
        /// </summary>
        bool SetPassword(PlusProtectionAccessLevel protectionLevel, SecureString password);

        bool IsPlcProtected();
    }
}
