/*
 * Default support for plus protection workers when the F plug-in check fails. Enabling forwards
 * the password to the language service, locking calls Lock without it, and CanBeDisabled is false,
 * so unlocking always goes through the service's Unlock.
 */
using System.Diagnostics.CodeAnalysis;
using System.Security;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Safety.Common.KnowHowProtection.Worker
{
    internal class ProtectionWorkerSupport : IProtectionWorkerSupport
    {
        public void EnableProtection(IIecplObjectProtection protectionService, SecureString securePassword)
        {
            protectionService.EnableProtection(securePassword);
        }

        public void Lock(IIecplObjectProtection protectionService, SecureString password)
        {
            protectionService.Lock();
        }

        public bool CanBeDisabled => false;
    }
}
