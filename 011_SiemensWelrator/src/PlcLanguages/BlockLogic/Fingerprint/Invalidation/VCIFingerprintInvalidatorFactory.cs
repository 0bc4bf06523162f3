/*
 * Creates VCIFingerprintInvalidator instances that share one IECPL notification service, resolved
 * lazily from this component's working context.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.Fingerprints.Invalidation;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.DLCs;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Fingerprint.Invalidation
{
    internal class VCIFingerprintInvalidatorFactory : AbstractDlc, IFingerprintInvalidatorFactory
    {
        private IIecplObjectNotificationService m_IecplObjectNotificationService;

        private IIecplObjectNotificationService IecplObjectNotificationService
        {
            get
            {
                // Fetched on first read and cached. While the lookup yields null, it is retried on
                // each read, and a null result reaches the invalidator constructor, which throws
                // ArgumentNullException.
                return this.m_IecplObjectNotificationService ?? (this.m_IecplObjectNotificationService = ((IWorkingContextServiceFacade)WorkingContextExtensionFacade.Instance).GetCommonService<IIecplObjectNotificationService>(this.WorkingContext));
            }
        }

        IFingerprintInvalidator IFingerprintInvalidatorFactory.CreateInvalidator(ICoreContext coreContext)
        {
            if (coreContext == null)
            {
                throw new ArgumentNullException(nameof(coreContext));
            }

            // Only a null core context is rejected; the invalidator receives the cached service
            // instead of the context.
            return new VCIFingerprintInvalidator(this.IecplObjectNotificationService);
        }
    }
}
