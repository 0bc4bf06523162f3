/*
 * Holds collected driver signatures (per input channel, per output channel and per module)
 * together with the safety system version they were collected for. NeedsCollection tells the
 * caller when to collect again: when nothing has been collected yet or when the version differs.
 * The caller fills the dictionaries and records the version through SetSafetySystemVersion. Also
 * defines BSignatureContainerData, the per-block list of B-signatures that the repository reader
 * fills and searches.
 */
namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.LibAccess
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Interface.Compiler.Plus.CodedProtection;

    internal class DriverBlocksBSignatureRepositoryStore
    {
        public IDictionary<ChannelCompositeKey, ChannelSignatures> InputChannelDriverSignatures
        {
            get;
            set;
        }

        public IDictionary<ChannelCompositeKey, ChannelSignatures> OutputChannelDriverSignatures
        {
            get;
            set;
        }

        public IDictionary<ModuleCompositeKey, int> ModuleDriverSignatures
        {
            get; set;
        }

        /// <summary>
        /// Starts as an empty string, so the comparison counts as matching only after
        /// SetSafetySystemVersion records the version of the collected data.
        /// </summary>
        private string m_CollectedForSafetySystemVersion = string.Empty;

        private bool IsDataCollected
        {
            // Only the input-channel dictionary decides whether data is collected; the output and
            // module dictionaries are not checked.
            get { return this.InputChannelDriverSignatures != null; }
        }

        private bool IsForCollectedSafetySystemVersion(string safetySystemVersion)
        {
            return safetySystemVersion == this.m_CollectedForSafetySystemVersion;
        }

        public void SetSafetySystemVersion(string safetySystemVersion)
        {
            this.m_CollectedForSafetySystemVersion = safetySystemVersion;
        }

        public bool NeedsCollection(Lazy<string> lazySafetySystemVersion)
        {
            // Because of short-circuiting, the lazy version is evaluated only when data is already
            // present. For example, after storing data for version "A", passing "B" returns true
            // and passing "A" returns false.
            return !this.IsDataCollected || !this.IsForCollectedSafetySystemVersion(lazySafetySystemVersion.Value);
        }
    }

    /// <summary>
    /// One block version's B-signatures, keyed by the block's version guid, with entries added in
    /// file order by the repository reader.
    /// </summary>
    public class BSignatureContainerData
    {
        /// <summary>
        /// Gets the version guid
        /// </summary>
        /// <value>The version guid</value>
        public Guid VersionGuid { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="BSignatureContainerData"/> class
        /// </summary>
        public BSignatureContainerData(Guid versionGuid)
        {
            this.VersionGuid = versionGuid;
            this.BSignatures = new List<BSignatureData>();
        }

        public void AddBSignature(string variableName, FailsafeFixedBSignatureType fixedBSignatureType, string arrayIndex, int value)
        {
            // Duplicates are not rejected when they are added; they surface later as an
            // InvalidOperationException from SingleOrDefault in the lookups.
            this.BSignatures.Add(new BSignatureData(variableName, fixedBSignatureType, arrayIndex, value));
        }

        public BSignatureData GetBSignature(string variableName, FailsafeFixedBSignatureType fixedBSignatureType, int arrayIndex)
        {
            // An entry matches only if array index, fixed type and variable name all agree. No
            // match throws FunctionalSignatureException, and more than one match throws
            // InvalidOperationException from SingleOrDefault.
            var element = this.BSignatures.SingleOrDefault(t => t.ArrayIndex == arrayIndex && t.FixedBSignatureType == fixedBSignatureType && t.VariableName == variableName);
            if (element == null)
            {
                throw new FunctionalSignatureException(
                    $"No bsignature found with version guid {VersionGuid} matching the VariableName = {variableName}, " +
                    $"ArrayIndex = {arrayIndex}, FixedBSignatureType = {fixedBSignatureType}.");
            }
            return element;
        }

        public bool TryGetBSignature(string variableName, FailsafeFixedBSignatureType fixedBSignatureType, int arrayIndex, out BSignatureData signatureData)
        {
            // This uses the same matching rule as GetBSignature and returns false instead of
            // throwing on no match, but it still throws if more than one entry matches.
            signatureData = this.BSignatures.SingleOrDefault(t => t.ArrayIndex == arrayIndex && t.FixedBSignatureType == fixedBSignatureType && t.VariableName == variableName);
            return signatureData != null;
        }

        public List<BSignatureData> BSignatures { get; }
    }
}
