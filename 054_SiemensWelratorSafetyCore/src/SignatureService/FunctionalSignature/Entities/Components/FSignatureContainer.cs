/*
 * Holds the functional signatures of one element, at most one per signature type, and creates each
 * one on first request. Two bit masks in SignatureValidity decide which types exist and which may
 * be zero; both are indexed by the numeric value of FSignatureType. GetSignature tests the
 * validity bit, creates a missing signature through the factory with its zero flag, and returns
 * it. Enumeration and GetRelevantSignatures see only the signatures created so far.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Visualization;

using IFSignatureCombinator = Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.IFSignatureCombinator;
using IFSignatureContainer = Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components.IFSignatureContainer;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components
{
    // The part 053 namespace Siemens.Welrator.Safety.Convert, now in the same assembly, would hide System.Convert here.
    using Convert = global::System.Convert;
    /// <summary>
    /// Container for functional Signatures <see cref="IFSignature"/>
    /// </summary>
    internal class FSignatureContainer : IFSignatureContainer, IVisualizable
    {
        private readonly IDictionary<FSignatureType, IFSignature> m_Signatures;

        private IFunctionalElement OwnerElement { get; }

        private SignatureValidity ValidSignatures { get; }

        private IFSignatureFactory FSignatureFactory { get; }

        /// <summary>
        /// A null element throws ArgumentNullException; the factory is not checked. The capacity is
        /// the number of set bits in the validity mask, so a mask of 11 (binary 1011) gives three.
        /// </summary>
        public FSignatureContainer(IFunctionalElement element, SignatureValidity signatureValidity, IFSignatureFactory fSignatureFactory)
        {
            if (element == null) throw new ArgumentNullException(nameof(element));

            OwnerElement = element;
            int count = Convert.ToString(signatureValidity.ValidSignatures, 2).ToCharArray().Count(bit => bit == '1');
            m_Signatures = new Dictionary<FSignatureType, IFSignature>(count);
            ValidSignatures = signatureValidity;
            FSignatureFactory = fSignatureFactory;
        }

        public bool HasSignature(FSignatureType sigType)
        {
            return IsValid(sigType) && m_Signatures.ContainsKey(sigType);
        }

        public bool IsValid(FSignatureType sigType)
        {
            // Tests bit number (int)sigType of the mask. With mask 11, a type with value 3 tests 8
            // and is valid, while a type with value 2 tests 4 and is not.
            return (ValidSignatures.ValidSignatures & 1 << (int)sigType) > 0;
        }

        private bool MayBeZero(FSignatureType sigType)
        {
            // Same bit test on the ZeroValueAllowed mask; it is read only when a signature is
            // created.
            return (ValidSignatures.ZeroValueAllowed & 1 << (int)sigType) > 0;
        }

        /// <summary>
        /// Returns null for an invalid type instead of throwing. A valid type gets its signature
        /// created on the first call, so repeated calls return the same object.
        /// </summary>
        public IFSignatureProvider GetSignature(FSignatureType sigType)
        {
            if (IsValid(sigType))
            {
                if (!HasSignature(sigType)) InitSignature(sigType, MayBeZero(sigType));
                return m_Signatures[sigType];
            }
            return null;
        }

        private void InitSignature(FSignatureType sigType, bool mayBeZero)
        {
            m_Signatures.Add(sigType, FSignatureFactory.CreateForConcreteElementFSignature(OwnerElement, sigType, mayBeZero));
        }

        IEnumerable<IFSignature> IFSignatureContainer.GetRelevantSignatures(FSignatureTypeGroup fSignatureTypeGroup)
        {
            // Filters by the factory's group mapping, but only over signatures created so far, so
            // a type never requested through GetSignature is absent here.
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

        #region Visualization
        void IVisualizable.Visualize(IVisualizer visualizer, int level)
        {
            visualizer.Visualize(this, level);        
        }
        #endregion

    }
}
