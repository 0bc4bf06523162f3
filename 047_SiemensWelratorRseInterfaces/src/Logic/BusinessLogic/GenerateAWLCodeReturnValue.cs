/*
 * Carries the three results of a code-generation call as one immutable value: the generated text,
 * the shared DB numbers it used and an error code. The constructor stores the list reference
 * without copying it. Changes made through UsedSharedDBNumbers, or through the caller's own
 * reference, therefore alter the stored value and its equality. Every equality path, the typed
 * Equals and both operators included, ends in the Equals(object) override, and the hash relies on
 * the error code alone.
 */
using System.Collections.Generic;

namespace Siemens.Welrator.Rse.Interfaces.Logic.BusinessLogic
{
    /// <summary>
    /// Return value for <see cref="IBusinessLogicDeclaration.GenerateAWLCode"/> method.
    /// </summary>
    public struct GenerateAWLCodeReturnValue : System.IEquatable<GenerateAWLCodeReturnValue>
    {
        private string               m_GeneratedAWLCode;
        private List<int>            m_UsedSharedDBNumbers;
        private int                  m_iErrorCode;

        public GenerateAWLCodeReturnValue(string /*!Nullable*/ generatedAWLCode, List<int>/*!Nullable*/ usedSharedDBNumbers, int iErrorCode)
        {
            m_GeneratedAWLCode = generatedAWLCode;
            m_UsedSharedDBNumbers = usedSharedDBNumbers;
            m_iErrorCode = iErrorCode;
        }

        /// <summary>
        /// Hashing only the error code stays consistent with Equals, which requires equal error
        /// codes. Values that differ only in text or list share a hash but still compare unequal.
        /// </summary>
        public override int GetHashCode()
        {
            return m_iErrorCode;
        }
        public override bool Equals(object obj)
        {
            if (obj is GenerateAWLCodeReturnValue)
            {
                GenerateAWLCodeReturnValue other = (GenerateAWLCodeReturnValue) obj;
                // Text is compared with the invariant culture, and a null text matches only
                // another null text, so two default instances compare equal.
                return ((m_iErrorCode == other.ErrorCode) &&
                        ListsEqual(m_UsedSharedDBNumbers, other.m_UsedSharedDBNumbers) &&
                        ((m_GeneratedAWLCode != null && m_GeneratedAWLCode.Equals(other.m_GeneratedAWLCode, System.StringComparison.InvariantCulture)) ||
                         (m_GeneratedAWLCode == null && other.m_GeneratedAWLCode == null))
                       );
            }
            return false;
        }

        /// <summary>
        /// Both lists null or the same list gives true, and one null or different counts gives
        /// false. Otherwise the elements are compared in order, so [3, 5] and [5, 3] are unequal.
        /// </summary>
        private static bool ListsEqual(List<int> a, List<int> b)
        {
            if (a == b)
                return true;
            if (a == null || b == null || a.Count != b.Count)
                return false;
            for (int i = 0; i < a.Count; i++)
            {
                if (a[i] != b[i])
                    return false;
            }
            return true;
        }

        public bool Equals(GenerateAWLCodeReturnValue other)
        {
            // Both sides are boxed and passed to the static object.Equals, which dispatches to the
            // override above.
            return Equals((object) this, other);
        }

        public static bool operator ==(GenerateAWLCodeReturnValue a, GenerateAWLCodeReturnValue b)
        {
            return a.Equals(b);
        }

        public static bool operator !=(GenerateAWLCodeReturnValue a, GenerateAWLCodeReturnValue b)
        {
            return !a.Equals(b);
        }

        /// <summary>
        /// <see cref="IBusinessLogicDeclaration.GenerateAWLCode"/> - string parameter
        /// </summary>
        public string GeneratedAWLCode
        {
            get
            {
                return m_GeneratedAWLCode;
            }
        }

        /// <summary>
        /// <see cref="IBusinessLogicDeclaration.GenerateAWLCode"/> - integer return value
        /// </summary>
        public int ErrorCode
        {
            get
            {
                return m_iErrorCode;
            }
        }

        /// <summary>
        /// <see cref="IBusinessLogicDeclaration.GenerateAWLCode"/> - list of used shared DB numbers
        /// </summary>
        public List<int> UsedSharedDBNumbers
        {
            get
            {
                return m_UsedSharedDBNumbers;
            }
        }
    }
}
