using System;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.PlcLanguages.Fingerprints
{
	/// <summary>
	/// A region in which the fingerprints of a target are not computed (e.g. while an upload creates and fills its
	/// objects); the computation is suspended from its creation until it is disposed.
	/// </summary>
	internal sealed class SuspendFingerprintComputationRegion : ISuspendFingerprintComputationInfo, IDisposable
	{
		private SuspendFingerprintComputationRegion(ICoreObject target)
		{
			Target = target;
		}

		/// <summary>The target whose fingerprint computation is suspended.</summary>
		public ICoreObject Target { get; }

		public bool IsComputationSuspended { get; private set; } = true;

		public static SuspendFingerprintComputationRegion CreateInstance(ICoreObject target)
		{
			if (target == null)
			{
				throw new ArgumentNullException(nameof(target));
			}
			return new SuspendFingerprintComputationRegion(target);
		}

		public void Dispose()
		{
			IsComputationSuspended = false;
		}
	}
}
