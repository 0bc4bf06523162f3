using System;
using Siemens.Welrator.PlcLanguages.Fingerprints;

namespace Siemens.Welrator.PlcLanguages.FingerprintService
{
	/// <summary>
	/// Class representing a fingerprint for a fingerprint container.
	/// </summary>
	internal sealed class Fingerprint : FingerprintBase, IEquatable<Fingerprint>
	{
		internal Fingerprint(FingerprintId fingerprintId, byte[] rawData, bool isValid, bool isEnabled = true)
			: base(fingerprintId, rawData, isValid, isEnabled)
		{
		}

		bool IEquatable<Fingerprint>.Equals(Fingerprint other)
		{
			if (other is null)
				return false;

			if (ReferenceEquals(this, other))
				return true;

			if (Id != other.Id)
				return false;

			// If both fingerprints are not enabled, then both fingerprints should be considered to be equal!
			if (!IsEnabled && !other.IsEnabled)
				return true;

			return (IsValid == other.IsValid)
				   && (IsEnabled == other.IsEnabled)
				   && FingerprintHelper.CompareByteArrays(RawData, other.RawData);
		}

		public override int GetHashCode()
		{
			// Disabled fingerprints compare equal by Id alone, so they hash by Id alone.
			if (!IsEnabled)
				return Id.GetHashCode();

			return FingerprintHelper.GetByteArrayHashCode(RawData) ^ Id.GetHashCode() ^ IsValid.GetHashCode();
		}

		public override bool Equals(object obj)
		{
			if (!(obj is Fingerprint))
				return false;

			return ((IEquatable<Fingerprint>)this).Equals((Fingerprint)obj);
		}

		public static bool operator ==(Fingerprint fingerprint1, Fingerprint fingerprint2)
		{
			// This calls object.Equals, which handles nulls and then uses the override, so two
			// nulls compare equal.
			return Equals(fingerprint1, fingerprint2);
		}

		public static bool operator !=(Fingerprint fingerprint1, Fingerprint fingerprint2)
		{
			return !Equals(fingerprint1, fingerprint2);
		}
	}
}
