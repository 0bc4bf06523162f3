/*
 * Creates a LibraryTypeFingerprintInvalidator for a core context. It wires in a
 * FingerprintInvalidatorInfrastructure built over that context and the shared
 * LibraryTypeHelperFacade.Instance. Each call returns a new invalidator that subscribes to nothing
 * until its Startup is called.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.BlockLogic.LibraryTypes;
using Siemens.Welrator.PlcLanguages.Fingerprints.Invalidation;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.DLCs;
using System;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Fingerprint.Invalidation
{
    /// <summary>
    /// Factory for the fingerprint invalidator of type <see cref="LibraryTypeFingerprintInvalidator"/>.
    /// </summary>
    internal class LibraryTypeFingerprintInvalidatorFactory : AbstractDlc, IFingerprintInvalidatorFactory
    {
        #region IFingerprintInvalidatorFactory Members

        /// <summary>
        /// Creates a <see cref="LibraryTypeFingerprintInvalidator"/>.
        /// </summary>
        /// <param name="coreContext"></param>
        /// <returns></returns>
        IFingerprintInvalidator IFingerprintInvalidatorFactory.CreateInvalidator(ICoreContext coreContext)
        {
            // A null context is rejected before any infrastructure is built around it.
            if (coreContext == null)
            {
                throw new ArgumentNullException(nameof(coreContext));
            }

            // Every invalidator gets its own infrastructure instance, while the facade instance is
            // shared by all of them.
            return new LibraryTypeFingerprintInvalidator(new FingerprintInvalidatorInfrastructure(coreContext), LibraryTypeHelperFacade.Instance);
        }

        #endregion IFingerprintInvalidatorFactory Members
    }
}
