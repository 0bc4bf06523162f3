/*
 * Creates a simulation fingerprint invalidator for a core context. It wraps the context in a new
 * FingerprintInvalidatorInfrastructure, and each call returns a separate invalidator.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic.Fingerprint.Invalidation
{
   using System;
   using Siemens.Automation.ObjectFrame;
   using Siemens.Welrator.PlcLanguages.Fingerprints.Invalidation;
   using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.DLCs;

   internal class SimulationFingerprintInvalidatorFactory : AbstractDlc, IFingerprintInvalidatorFactory
   {
      IFingerprintInvalidator IFingerprintInvalidatorFactory.CreateInvalidator (ICoreContext coreContext)
      {
         if (coreContext == null)
         {
            // A null context is rejected before any infrastructure is built.
            throw new ArgumentNullException (nameof(coreContext));
         }

         var invalidatorInfrastructure = new FingerprintInvalidatorInfrastructure (coreContext);
         return new SimulationFingerprintInvalidator (invalidatorInfrastructure);
      }
   }
}
