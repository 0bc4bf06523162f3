/*
 * Compares software types for equality on a set of aspects chosen once at construction: type
 * class, name and resource number. Equals and GetHashCode test the same flags, so two types judged
 * equal always get the same hash, and the comparer stays usable for dictionaries and hash sets.
 * Both methods are explicit interface implementations, so they are reached only through an
 * IEqualityComparer reference.
 */
namespace Siemens.Welrator.PlcLanguages.Utilities
{
    using System.Collections.Generic;

    using TypeSystem = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

    public sealed class OperandSoftwareTypeEqualityComparer : IEqualityComparer<TypeSystem.ISplSwType>
    {
        #region Constructors

        /// <summary>
        /// An empty aspect set is rejected because Equals would then report every pair as equal.
        /// </summary>
        public OperandSoftwareTypeEqualityComparer(OperandSoftwareTypeEqualityAspects aspects = OperandSoftwareTypeEqualityAspects.Type | OperandSoftwareTypeEqualityAspects.TypeName)
        {
            if (aspects == OperandSoftwareTypeEqualityAspects.None)
            {
                throw new System.ArgumentOutOfRangeException("aspects");
            }

            m_Aspects = aspects;
        }

        #endregion

        #region Other Methods

        /// <summary>
        /// Checks each selected aspect in turn and returns false at the first mismatch. With only
        /// Number selected, two types with different classes and names but equal Rid compare equal.
        /// </summary>
        bool IEqualityComparer<TypeSystem.ISplSwType>.Equals(TypeSystem.ISplSwType x, TypeSystem.ISplSwType y)
        {
            if (m_Aspects.HasAnyFlag(OperandSoftwareTypeEqualityAspects.Type))
            {
                if (x.TypeClass != y.TypeClass)
                {
                    return false;
                }
            }

            if (m_Aspects.HasAnyFlag(OperandSoftwareTypeEqualityAspects.TypeName))
            {
                if (x.Name != y.Name)
                {
                    return false;
                }
            }

            if (m_Aspects.HasAnyFlag(OperandSoftwareTypeEqualityAspects.Number))
            {
                if (x.Rid != y.Rid)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// XORs the hashes of exactly the aspects that Equals compares; adding an aspect to one
        /// method but not the other breaks the hash contract.
        /// </summary>
        int IEqualityComparer<TypeSystem.ISplSwType>.GetHashCode(TypeSystem.ISplSwType obj)
        {
            var result = 0;

            if (m_Aspects.HasAnyFlag(OperandSoftwareTypeEqualityAspects.Type))
            {
                result ^= obj.TypeClass.GetHashCode();
            }

            if (m_Aspects.HasAnyFlag(OperandSoftwareTypeEqualityAspects.TypeName))
            {
                result ^= obj.Name.GetHashCode();
            }

            if (m_Aspects.HasAnyFlag(OperandSoftwareTypeEqualityAspects.Number))
            {
                result ^= obj.Rid.GetHashCode();
            }

            return result;
        }

        #endregion

        #region Fields

        private readonly OperandSoftwareTypeEqualityAspects m_Aspects;

        #endregion
    }
}
