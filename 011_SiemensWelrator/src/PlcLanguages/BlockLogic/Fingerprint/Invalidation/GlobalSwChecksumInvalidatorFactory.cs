/*
 * Builds the invalidator that watches model changes and invalidates the global SW checksum on
 * affected controllers. The factory wraps the given core context in a
 * FingerprintInvalidatorInfrastructure and passes it to GlobalSWChecksumInvalidator, which
 * subscribes to notifications only when Startup is called.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Lang.Toolbox.Workspace;
using Siemens.Welrator.Lang.Toolbox.Workspace.TargetSpecific;
using Siemens.Welrator.PlcLanguages.BlockLogic.Fingerprint;
using Siemens.Welrator.PlcLanguages.Fingerprints.Invalidation;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.DLCs;
using Siemens.Welrator.PlcLanguages.Fingerprint;
using Siemens.Welrator.Lang.Toolbox.Tia.Toolbox;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Fingerprint.Invalidation
{
    /// <summary>
    /// Instance of this class returns an instance of IFingerprintInvalidator (see CreateInvalidator), that is used for invalidating the global SW checksum.
    /// </summary>
    internal class GlobalSWChecksumInvalidatorFactory : AbstractDlc, IFingerprintInvalidatorFactory
    {
        /// <summary>
        /// Explicit interface implementation, so this is callable only through an
        /// IFingerprintInvalidatorFactory reference.
        /// </summary>
        IFingerprintInvalidator IFingerprintInvalidatorFactory.CreateInvalidator(ICoreContext coreContext)
        {
            if (coreContext == null)
            {
                throw new ArgumentNullException(nameof(coreContext));
            }

            // Each call returns a new, unsubscribed invalidator; the caller must call Startup and
            // later Shutdown.
            return new GlobalSWChecksumInvalidator(new FingerprintInvalidatorInfrastructure(coreContext));
        }
    }
}
