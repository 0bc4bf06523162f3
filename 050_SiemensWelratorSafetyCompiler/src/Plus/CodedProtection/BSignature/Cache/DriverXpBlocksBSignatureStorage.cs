/*
 * Holds integer B-signatures keyed by an array name and byte index. DriverXpBlocksCompositeKey
 * gives keys value equality, so a key built fresh for a lookup finds the entry that was added
 * under an equal key. Adding a duplicate throws, and a missing key is reported as a
 * FunctionalSignatureCalculationException.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Cache;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Cache
{
    internal class DriverXpBlocksBSignatureStorage : IDriverXpBlocksBSignatureStorage
    {
        private IDictionary<DriverXpBlocksCompositeKey, int> m_DriverXpBlocksBSignatures;

        public DriverXpBlocksBSignatureStorage()
        {
            m_DriverXpBlocksBSignatures = new Dictionary<DriverXpBlocksCompositeKey, int>();
        }

        public int GetDriverXpBlocksBSignature(DriverXpBlocksCompositeKey compositeKey)
        {
            // Checks first so that a missing entry produces a message naming the byte index and
            // the array, instead of a bare KeyNotFoundException.
            if (!m_DriverXpBlocksBSignatures.ContainsKey(compositeKey))
            {
                throw new FunctionalSignatureCalculationException(string.Format("Tried to access the invalid byte index '{0}' of data structure '{1}' of the module driver",
                                                                                compositeKey.ByteIndex, compositeKey.IdentifierName));
            }
            return m_DriverXpBlocksBSignatures[compositeKey];
        }

        public void AddDriverXpBlocksBSignature(DriverXpBlocksCompositeKey compositeKey, int signature)
        {
            // Dictionary.Add throws ArgumentException if an equal key is already present.
            m_DriverXpBlocksBSignatures.Add(compositeKey, signature);
        }
    }
    internal class DriverXpBlocksCompositeKey : IEquatable<DriverXpBlocksCompositeKey>
    {
        public string IdentifierName { get; private set; }

        public uint ByteIndex { get; private set; }

        public static DriverXpBlocksCompositeKey CreateNew(string identifierName, uint byteIndex)
        {
            return new DriverXpBlocksCompositeKey { IdentifierName = identifierName, ByteIndex = byteIndex };
        }

        /// <summary>
        /// The constructor is private, so keys are created only through CreateNew.
        /// </summary>
        private DriverXpBlocksCompositeKey() { }

        public bool Equals(DriverXpBlocksCompositeKey other)
        {
            if (other == null)
            {
                return false;
            }
            // The string comparison is ordinal and case-sensitive. Two keys are equal only if the
            // name and the index both match exactly.
            return (other.IdentifierName == IdentifierName) && (other.ByteIndex == ByteIndex);
        }

        public override bool Equals(object obj)
        {
            DriverXpBlocksCompositeKey element = obj as DriverXpBlocksCompositeKey;
            if (element != null)
            {
                return Equals(element);
            }
            return false;
        }

        public override int GetHashCode()
        {
            // Multiplication binds tighter than XOR, so this is (name hash * 13) ^ (index hash *
            // 17). For index 2 the uint hash is 2, giving 34 on the right. A null IdentifierName
            // throws NullReferenceException here.
            return IdentifierName.GetHashCode() * 13 ^ ByteIndex.GetHashCode() * 17;
        }
    }
}
