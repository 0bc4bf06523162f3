/*
 * Checks one input string; when it is false, the caller logs ErrorMessageId, as the consistency
 * check does.
 */
using System;
using Siemens.Welrator.HwConfiguration.ModulesFramework;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.ProtectionAndSecurity.UMC
{
    internal interface IValidationRule
    {
        string ErrorMessageId { get; }

        bool Validate(string inputValue);
    }
}
