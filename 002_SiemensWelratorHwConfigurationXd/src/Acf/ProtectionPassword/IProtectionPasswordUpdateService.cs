/*
 * Declares three password operations on a CPU: checking for an empty password, setting a default
 * password and upgrading the protection algorithm.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ProtectionPassword.Interfaces
{
    internal interface IProtectionPasswordUpdateService
    {
        bool IsEmptyPasswordExist();

        void SetDefaultPassword();

        void UpgradeProtectionAlgorithm();
    }
}
