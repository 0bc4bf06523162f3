/*
 * Holds the signatures of one functional element, keyed by signature type, and creates each one
 * lazily through the signature factory on first request. Which types are allowed is fixed by a bit
 * mask given at construction: bit n set means the type whose integer value is n may exist.
 * GetSignature is the only path that creates signatures, so enumeration and GetRelevantSignatures
 * see only the types already requested.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Visualization;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Components
{
    internal class FSignatureContainer: IFSignatureContainer, IVisualizable
    {
        private IFunctionalElement OwnerElement { get; }
        private int ValidSignatures { get; }
        private readonly IDictionary<FSignatureType, IFSignature> m_Signatures;
        private IFSignatureFactory FSignatureFactory { get; }

        public FSignatureContainer(IFunctionalElement element, int validSignatures, IFSignatureFactory fSignatureFactory)
        {
            if (element == null)
            {
                throw new ArgumentNullException(nameof(element));
            }

            OwnerElement = element;
            // Counts the set bits of the mask to size the dictionary; a mask of 5, binary 101,
            // gives capacity 2.
            var value = System.Convert.ToString(validSignatures, 2);
            var numOfExistingSignatureTypes = value.ToCharArray().Count(bit => bit == '1');
            m_Signatures = new Dictionary<FSignatureType, IFSignature>(numOfExistingSignatureTypes);
            ValidSignatures = validSignatures;
            FSignatureFactory = fSignatureFactory;
        }

        public bool HasSignature(FSignatureType sigType)
        {
            return IsValid(sigType) && m_Signatures.ContainsKey(sigType);
        }

        public bool IsValid(FSignatureType sigType)
        {
            // With mask 5, the types with values 0 and 2 are valid and the type with value 1 is
            // not.
            return (ValidSignatures & (1 << (int)sigType)) > 0;
        }

        /// <summary>
        /// Returns null for a type outside the mask; for a valid type, repeated calls return the
        /// same instance.
        /// </summary>
        public IFSignatureProvider GetSignature(FSignatureType sigType)
        {
            if (IsValid(sigType))
            {
                if (!HasSignature(sigType))
                    InitSignature(sigType);
                return m_Signatures[sigType];
            }
            else
            {
                return null;
            }
        }

        private void InitSignature(FSignatureType sigType)
        {
            m_Signatures.Add(sigType, FSignatureFactory.CreateForConcreteElementFSignature(OwnerElement, sigType));
        }

        IEnumerable<IFSignature> IFSignatureContainer.GetRelevantSignatures(FSignatureTypeGroup fSignatureTypeGroup)
        {
            // Filters the already created signatures by the group mapping held on the factory.
            return m_Signatures.Values.Where(sig => FSignatureFactory.FSignatureTypeGroupMappings.IsSignatureTypeInGroup(sig.SignatureType, fSignatureTypeGroup));
        }

        public IEnumerator<IFSignature> GetEnumerator()
        {
            return m_Signatures.Values.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return m_Signatures.Values.GetEnumerator();
        }

        void IVisualizable.Visualize(IVisualizer visualizer, int level)
        {
            visualizer.Visualize(this, level);
        }
    }

}
