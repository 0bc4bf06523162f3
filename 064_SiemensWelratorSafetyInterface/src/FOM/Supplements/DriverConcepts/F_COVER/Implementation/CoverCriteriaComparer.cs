/*
 * Defines value equality for cover criteria: two instances match when all fourteen of their
 * properties are equal, and the hash sums the hashes of ten of them. GetComparer hands out one
 * shared instance. The typed methods hold the logic, and the object-typed ones cast and delegate
 * to them, so generic and non-generic collections agree on what counts as equal.
 */
namespace Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER.Implementation
{
    using System;
    using System.Collections;
    using System.Collections.Generic;

    public class CoverCriteriaComparer : IEqualityComparer<ICoverCriteria>, IEqualityComparer, IComparer<ICoverCriteria>
    {
        /// <summary>
        /// Created on the first GetComparer call and reused afterwards; the comparer keeps no
        /// per-call state.
        /// </summary>
        private static CoverCriteriaComparer s_Instance;

        public static CoverCriteriaComparer GetComparer()
        {
            if (s_Instance == null)
            {
                s_Instance = new CoverCriteriaComparer();
            }

            return s_Instance;
        }

        public int GetHashCode(ICoverCriteria obj)
        {
            if (obj == null)
            {
                throw new ArgumentNullException("obj");
            }

            // In the default unchecked context the sum wraps on overflow instead of throwing.
            // IsInOut, PsMode, RioMode and SiemensQualifier are left out, so equal criteria still
            // get equal hashes, but criteria that differ only in those collide. Example:
            // AdditionalValue 2 and CountInt 3, with the other counts 0 and
            // ChannelGranularPassivation false, contribute 5 before the version and direction
            // terms.
            return obj.AdditionalValue.GetHashCode() +
                   obj.ChannelGranularPassivation.GetHashCode() +
                   obj.CountBool8.GetHashCode() +
                   obj.CountComposite.GetHashCode() +
                   obj.CountDint.GetHashCode() +
                   obj.CountInt.GetHashCode() +
                   obj.CountReal.GetHashCode() +
                   obj.CountU8U8.GetHashCode() +
                   obj.CoverCriteriaVersion.GetHashCode() +
                   obj.Direction.GetHashCode();
        }

        public bool Equals(ICoverCriteria x, ICoverCriteria y)
        {
            // A null on either side, even on both, yields false rather than throwing, unlike
            // GetHashCode.
            if (x == null || y == null)
            {
                return false;
            }

            if (ReferenceEquals(x, y))
            {
                return true;
            }

            if (x.AdditionalValue == y.AdditionalValue &&
                x.ChannelGranularPassivation == y.ChannelGranularPassivation &&
                x.CountBool8 == y.CountBool8 &&
                x.CountComposite == y.CountComposite &&
                x.CountDint == y.CountDint &&
                x.CountInt == y.CountInt &&
                x.CountReal == y.CountReal &&
                x.CountU8U8 == y.CountU8U8 &&
                x.CoverCriteriaVersion == y.CoverCriteriaVersion &&
                x.IsInOut == y.IsInOut &&
                x.PsMode == y.PsMode &&
                x.RioMode == y.RioMode &&
                x.SiemensQualifier == y.SiemensQualifier &&
                x.Direction == y.Direction)
            {
                return true;
            }

            return false;
        }

        public int GetHashCode(object obj)
        {
            if (obj == null)
            {
                throw new ArgumentNullException("obj");
            }

            var coverCriteria = obj as ICoverCriteria;
            if (coverCriteria != null)
            {
                return GetHashCode(coverCriteria);
            }

            // Objects that are not cover criteria fall back to their own hash, while the
            // object-typed Equals below reports them unequal to everything.
            return obj.GetHashCode();
        }

        bool IEqualityComparer.Equals(object x, object y)
        {
            var coverCriteria1 = x as ICoverCriteria;
            var coverCriteria2 = y as ICoverCriteria;
            if (coverCriteria1 == null || coverCriteria2 == null)
            {
                return false;
            }

            return Equals(coverCriteria1, coverCriteria2);
        }

        public int Compare(ICoverCriteria x, ICoverCriteria y)
        {
            // Yields 0 exactly when Equals holds and 1 otherwise, including when either side is
            // null.
            return Equals(x, y) ? 0 : 1;
        }
    }
}
