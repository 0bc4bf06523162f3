/*
 * Pairs one block version and its signature entry with that signature's current integer value. The
 * value starts at zero and is set either directly or by finding the block's container in a
 * repository reader and copying the value of the matching signature. Equality includes the value,
 * so the same entry compares unequal after its value changes.
 */
namespace Siemens.Welrator.Safety.FPlugin.Library.Violations.CodedIdentification
{
	using System;
	using System.Linq;
	using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.LibAccess;

	/// <summary> Information describing the violation. </summary>
	internal class ViolationData : IEquatable<ViolationData>
	{
		public Guid VersionGuid { get; }

		public string BlockName { get; }

		public BSignatureData SignatureData { get; }

		public ViolationData(Guid versionGuid, string blockName, BSignatureData signatureData)
		{
			this.VersionGuid   = versionGuid;
			this.BlockName     = blockName;
			this.SignatureData = signatureData;
		}

		public int Value { get; private set; }

		public bool Equals(ViolationData other)
		{
			if (other == null) return false;
			return other.SignatureData.Equals(this.SignatureData) &&
					other.VersionGuid == this.VersionGuid &&
					other.Value == this.Value;
		}

		public override int GetHashCode()
		{
			return this.VersionGuid.GetHashCode() ^ 13 + this.SignatureData.GetHashCode() ^ 17 + this.Value.GetHashCode() ^ 19;
		}

		public override bool Equals(object obj)
		{
			return this.Equals(obj as ViolationData);
		}

		internal void UpdateValue(int newValue)
		{
			this.Value = newValue;
		}

		internal void UpdateValue(IDriverBlocksBSignatureRepositoryReader signatureRepositoryReader)
		{
			// The count is checked first so a duplicated block gets a specific message instead of
			// the generic exception SingleOrDefault would throw.
			if (signatureRepositoryReader.BSignatureContainers.Count(t => this.VersionGuid.Equals(t.VersionGuid)) > 1)
			{
				throw new InvalidOperationException($"There are too many entries in the repository for block {this.BlockName}(id:{this.VersionGuid}). Please make sure to keep the id unique.");
			}
			// After the count check this yields either the single container or null.
			var container = signatureRepositoryReader.BSignatureContainers.SingleOrDefault(t => this.VersionGuid.Equals(t.VersionGuid));
			if (container == null)
			{
				throw new InvalidOperationException("No bsignature container for block name " + this.BlockName + " available at IDriverBlocksBSignatureRepositoryReader!");
			}

			// Signatures are matched by their Equals against this entry's SignatureData; a missing
			// match throws rather than keeping the old value.
			var signature = container.BSignatures.SingleOrDefault(t => t.Equals(this.SignatureData));
			if (signature == null)
			{
				throw new InvalidOperationException($"No bsignature variable for bSignature name {this.SignatureData} available at BSignatureContainerData for block name {this.BlockName}!");
			}

			this.Value = signature.Value;
		}

		public override string ToString()
		{
			return $@"{this.BlockName}.{this.SignatureData}";
		}
	}
}
