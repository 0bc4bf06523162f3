/*
 * Builds one comment fingerprint invalidator per core context, giving each its own infrastructure
 * built from that context.
 */
using System;

using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.Fingerprints.Invalidation;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.DLCs;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Fingerprint.Invalidation {
   internal class CommentFingerprintInvalidatorFactory : AbstractDlc, IFingerprintInvalidatorFactory {
      IFingerprintInvalidator IFingerprintInvalidatorFactory.CreateInvalidator(ICoreContext coreContext) {
         // A null context is rejected before any infrastructure is built.
         if (coreContext == null) {
            throw new ArgumentNullException("coreContext");
         }
         // A new infrastructure is created on each call, so invalidators made for different
         // contexts share none of it.
         FingerprintInvalidatorInfrastructure infrastructure = new FingerprintInvalidatorInfrastructure(coreContext);
         return new CommentFingerprintInvalidator(infrastructure);
      }
   }
}
