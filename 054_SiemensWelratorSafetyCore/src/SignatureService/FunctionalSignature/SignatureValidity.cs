using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature
{
    /// <summary>
    /// Specifies which signatures are valid and which may have a zero value
    /// </summary>
    internal class SignatureValidity : IEqualityComparer<SignatureValidity>
    {
        /// <summary>
        /// bit flag pattern representing a set of valid signatures
        /// </summary>
        public int ValidSignatures { get; }

        /// <summary>
        /// bit flag pattern representing the signatures for which a zero value is allowed
        /// </summary>
        public int ZeroValueAllowed { get; }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="validSignatures">valid signatures pattern (bit flag pattern)</param>
        /// <param name="zeroValueAllowed">zero value allowed pattern (bit flag pattern)</param>
        public SignatureValidity(int validSignatures, int zeroValueAllowed)
        {
            // Both values are bit masks; bit n in ZeroValueAllowed relates to the signature at bit
            // n in ValidSignatures.
            this.ValidSignatures = validSignatures;
            this.ZeroValueAllowed = zeroValueAllowed;
        }

        /// <summary>
        /// Unlike the usual comparer contract, null arguments throw instead of being compared.
        /// </summary>
        public bool Equals(SignatureValidity x, SignatureValidity y)
        {
            if (x == null)
            {
                throw new System.ArgumentNullException(nameof(x));
            }

            if (y == null)
            {
                throw new System.ArgumentNullException(nameof(y));
            }

            return x.ValidSignatures == y.ValidSignatures && x.ZeroValueAllowed == y.ZeroValueAllowed;
        }

        public int GetHashCode(SignatureValidity obj)
        {
            if (obj == null)
            {
                throw new System.ArgumentNullException(nameof(obj));
            }

            // Consistent with Equals because it uses exactly the two compared fields. Example:
            // masks 0x3 and 0x1 give 5991 ^ 2851.
            return obj.ValidSignatures*1997 ^ obj.ZeroValueAllowed*2851;
        }

        /// <summary>
        /// No signature will be compared -> block is always valid
        /// </summary>
        public static SignatureValidity Undefined = new SignatureValidity(0x00, 0x00);
    }
}
