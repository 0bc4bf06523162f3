/*
 * Reaches a core object's fingerprint container through its IServiceProvider and invalidates or
 * computes the memory-layout fingerprints on it. The standard set is the caller and structure
 * layout ids; timestamp invalidation also covers the "ConfiguredTypeLayout" and
 * "DependencyMemoryLayout" ids.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.Fingerprints;
using System.Linq;

namespace Siemens.Welrator.Lang.BlockInterface.DOL.Services.MemoryLayoutSignature
{
	public class MemoryLayoutSignatureUtility
	{
		public static readonly MemoryLayoutSignatureUtility Instance = new MemoryLayoutSignatureUtility();

		/// <summary>
		/// A fresh array is built on every access.
		/// </summary>
		public static FingerprintId[] AllMemoryLayoutSignatureFingerprintIds => new [] { FingerprintId.CallerMemoryLayout, FingerprintId.StructureMemoryLayout };

		public IFingerprint GetComputedFingerprint(ICoreObject coreObject, FingerprintId fingerprintId)
		{
			// The container is run through the computation steps before the lookup.
			return GetComputedFingerprintContainer(coreObject).TryGetFingerprint(fingerprintId);
		}

		public void InvalidateMemoryLayoutSignatureFingerprints(ICoreObject coreObject)
		{
			InvalidateFingerprints(coreObject, AllMemoryLayoutSignatureFingerprintIds);
		}

		public void InvalidateSignatureFingerprintsForTimestamp(ICoreObject coreObject)
		{
			var fingerprintIds = new FingerprintId[] { FingerprintId.CallerMemoryLayout, FingerprintId.StructureMemoryLayout, new FingerprintId("ConfiguredTypeLayout"), new FingerprintId("DependencyMemoryLayout") };

			InvalidateFingerprints(coreObject, fingerprintIds);
		}

		private void InvalidateFingerprints(ICoreObject coreObject, FingerprintId[] fingerprintIds)
		{
			var fingerprintContainer = GetFingerprintContainer(coreObject);

			fingerprintContainer.InvalidateFingerprints(fingerprintIds);
		}

		private IFingerprintContainer GetComputedFingerprintContainer(ICoreObject coreObject)
		{
			var fingerprintContainer = GetFingerprintContainer(coreObject);
			// Selects ids whose fingerprint exists but is invalid; a missing fingerprint maps to
			// true and is skipped. The query is deferred, so it reflects the container's state
			// when the second ComputeFingerprints call enumerates it, after the first call has
			// run.
			var signatureFingerprintIds = AllMemoryLayoutSignatureFingerprintIds.Where(a => !(fingerprintContainer.TryGetFingerprint(a)?.IsValid ?? true));

			fingerprintContainer.ComputeFingerprints(AllMemoryLayoutSignatureFingerprintIds);
			fingerprintContainer.ComputeFingerprints(signatureFingerprintIds);

			return fingerprintContainer;
		}

		private IFingerprintContainer GetFingerprintContainer(ICoreObject coreObject)
		{
			// A direct cast, so a core object that is not an IServiceProvider raises
			// InvalidCastException.
			return (IFingerprintContainer) ((IServiceProvider) coreObject).GetService(typeof(IFingerprintContainer));
		}
	}
}
