/*
 * Creates one UsedTagsInvalidator per core context and wraps the context in a
 * FingerprintInvalidatorInfrastructure that supplies the notification service and object lookup; a
 * null context throws ArgumentNullException.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.Fingerprints.Invalidation;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.DLCs;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Fingerprint.Invalidation
{
    internal sealed class UsedTagsInvalidatorFactory : AbstractDlc, IFingerprintInvalidatorFactory
    {
        public IFingerprintInvalidator CreateInvalidator(ICoreContext coreContext)
        {
            if (coreContext == null)
            {
                throw new ArgumentNullException(nameof(coreContext));
            }

            return new UsedTagsInvalidator(new FingerprintInvalidatorInfrastructure(coreContext));
        }
    }
}
