/*
 * Holds the B-signature entries for one version GUID and finds an entry by variable name, fixed
 * B-signature type and array index. Entries are appended with AddBSignature. GetBSignature throws
 * when nothing matches, while TryGetBSignature reports a miss through its return value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Interface.Compiler.Plus.CodedProtection;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.LibAccess {
    public class BSignatureContainerData {
        /// <summary>
        /// Entries are kept in insertion order, and AddBSignature does not check for duplicates.
        /// </summary>
        private readonly List<BSignatureData> m_BSignatures;

        public Guid VersionGuid { get; }

        public BSignatureContainerData(Guid versionGuid) {
            VersionGuid = versionGuid;
            m_BSignatures = new List<BSignatureData>();
        }

        public void AddBSignature(string variableName, FailsafeFixedBSignatureType fixedBSignatureType, string arrayIndex, int value) {
            m_BSignatures.Add(new BSignatureData(variableName, fixedBSignatureType, arrayIndex, value));
        }

        /// <summary>
        /// Two entries with the same name, type and index make SingleOrDefault throw
        /// InvalidOperationException here, not the FunctionalSignatureException below. Only zero
        /// matches leads to the custom exception.
        /// </summary>
        public BSignatureData GetBSignature(string variableName, FailsafeFixedBSignatureType fixedBSignatureType,  int arrayIndex) {
            BSignatureData foundData = m_BSignatures.SingleOrDefault(t => t.ArrayIndex == arrayIndex && t.FixedBSignatureType == fixedBSignatureType && t.VariableName == variableName);

            if (foundData == null) {
                throw new FunctionalSignatureException(string.Format("No bsignature found with version guid {0} matching the VariableName = {1}, ArrayIndex = {2}, FixedBSignatureType = {3}.",VersionGuid, variableName, arrayIndex, fixedBSignatureType));
            }
            return foundData;
        }

        public bool TryGetBSignature(string variableName, FailsafeFixedBSignatureType fixedBSignatureType, int arrayIndex, out BSignatureData signatureData) {
            // Duplicate entries still throw from SingleOrDefault, so a false result means only
            // that no entry matched.
            signatureData = m_BSignatures.SingleOrDefault(t => t.ArrayIndex == arrayIndex && t.FixedBSignatureType == fixedBSignatureType && t.VariableName == variableName);

            return signatureData != null;
        }
    }
}
