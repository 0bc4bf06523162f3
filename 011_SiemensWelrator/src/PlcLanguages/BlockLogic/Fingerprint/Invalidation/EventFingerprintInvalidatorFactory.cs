/*
 * Creates a new EventFingerprintInvalidator for each call, wrapping the given core context in a
 * FingerprintInvalidatorInfrastructure; a null context throws ArgumentNullException before
 * anything is built.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.Fingerprints.Invalidation;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.DLCs;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Fingerprint.Invalidation
{
	internal class EventFingerprintInvalidatorFactory : AbstractDlc, IFingerprintInvalidatorFactory
	{
		IFingerprintInvalidator IFingerprintInvalidatorFactory.CreateInvalidator(ICoreContext coreContext)
		{
			if (coreContext == null)
			{
				throw new ArgumentNullException(nameof(coreContext));
			}
			return new EventFingerprintInvalidator(new FingerprintInvalidatorInfrastructure(coreContext));
		}
	}
}
