/*
 * Creates and attaches a fingerprint container object for a tag table. Null input and objects that
 * are not tag tables throw. When creating missing containers is switched off, it returns null
 * without creating anything. When a container object is created but does not provide the container
 * service, it throws InvalidOperationException instead of returning null.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.PlcLanguages.Fingerprints;
using Siemens.Welrator.PlcLanguages.TagTableFingerprints.Extensions;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.PlcLanguages.TagTableFingerprints
{
	public static class TagTableFingerprintContainerPreparer
	{
		public static IFingerprintContainer CreateTagTableFingerprintContainer(ICoreObject tagTableCoreObject)
		{
			if (tagTableCoreObject == null)
			{
				throw new ArgumentNullException("tagTableCoreObject");
			}
			if (!tagTableCoreObject.IsTypeOf(typeof(Siemens.Automation.DomainModel.EAMTZTagTableData)))
			{
				throw new ArgumentException("The passed object is not of the expected type " + typeof(Siemens.Automation.DomainModel.EAMTZTagTableData).FullName, "tagTableCoreObject");
			}
			IFingerprintContainer fingerprintContainer = null;
			// With the switch off the method returns null, and callers then have no container to
			// invalidate.
			if (TagTableFingerprintFeatureSwitches.IsCreateMissingTagTableFingerprintContainersEnabled)
			{
				ICoreObject fingerprintContainerCoreObject = EAMTZTagTableFingerprintContainer.CreateInstance(tagTableCoreObject.Context, tagTableCoreObject);
				fingerprintContainer = fingerprintContainerCoreObject.GetService<IFingerprintContainer>();
				if (fingerprintContainer == null)
				{
					throw new InvalidOperationException("A fingerprint-container object has been created but it does not provide the fingerprint-container itself!");
				}
			}
			return fingerprintContainer;
		}
	}
}
