/*
 * Holds cover criteria as plain read-write properties so that XmlSerializer can write and read
 * them, and copies any other ICoverCriteria into that form. Equality goes to the shared
 * CoverCriteriaComparer, so an instance equals any ICoverCriteria whose fourteen properties match,
 * whatever its concrete type. GetCoverCriteria hands the instance itself to the base class.
 */
namespace Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER.Implementation
{
    #region using

    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Xml.Serialization;
    using InternalQuality.Annotations;

    #endregion

    [Serializable]
    public class CoverCriteriaForCodeBlock : CoverCriteriaBase, ICoverCriteria, IEquatable<ICoverCriteria>
    {
        [NotNull] private readonly IEqualityComparer<ICoverCriteria> m_Comparer;

        /// <summary>
        /// Every constructor runs this one, so the comparer field is set before any equality call;
        /// the copy constructor chains here with this().
        /// </summary>
        private CoverCriteriaForCodeBlock()
        {
            m_Comparer = CoverCriteriaComparer.GetComparer();
        }

        public CoverCriteriaForCodeBlock([NotNull] ICoverCriteria coverCriteria)
            : this()
        {
            if (coverCriteria == null)
            {
                throw new ArgumentNullException("coverCriteria");
            }

            // Copies each of the fourteen properties the comparer checks, so the new object
            // compares equal to its source while the source's values stay unchanged.
            AdditionalValue = coverCriteria.AdditionalValue;
            ChannelGranularPassivation = coverCriteria.ChannelGranularPassivation;
            CountBool8 = coverCriteria.CountBool8;
            CountComposite = coverCriteria.CountComposite;
            CountDint = coverCriteria.CountDint;
            CountInt = coverCriteria.CountInt;
            CountReal = coverCriteria.CountReal;
            CountU8U8 = coverCriteria.CountU8U8;
            CoverCriteriaVersion = coverCriteria.CoverCriteriaVersion;
            IsInOut = coverCriteria.IsInOut;
            PsMode = coverCriteria.PsMode;
            RioMode = coverCriteria.RioMode;
            SiemensQualifier = coverCriteria.SiemensQualifier;
            Direction = coverCriteria.Direction;
        }

        /// <summary>
        /// These public getters and setters are what XmlSerializer writes as child elements and
        /// fills again on load, so renaming one changes the element names in stored XML.
        /// </summary>
        [UsedImplicitly]
        public uint AdditionalValue { get; set; }

        [UsedImplicitly]
        public bool ChannelGranularPassivation { get; set; }

        [UsedImplicitly]
        public uint CountBool8 { get; set; }

        [UsedImplicitly]
        public uint CountComposite { get; set; }

        [UsedImplicitly]
        public uint CountDint { get; set; }

        [UsedImplicitly]
        public uint CountInt { get; set; }

        [UsedImplicitly]
        public uint CountReal { get; set; }

        [UsedImplicitly]
        public uint CountU8U8 { get; set; }

        [UsedImplicitly]
        public ushort CoverCriteriaVersion { get; set; }

        [UsedImplicitly]
        public bool IsInOut { get; set; }

        [UsedImplicitly]
        public ProfisafeMode PsMode { get; set; }

        [UsedImplicitly]
        public bool RioMode { get; set; }

        [UsedImplicitly]
        public bool SiemensQualifier { get; set; }

        [UsedImplicitly]
        public Direction Direction { get; set; }

        protected override ICoverCriteria GetCoverCriteria()
        {
            return this;
        }

        public override bool Equals(object obj)
        {
            // Uses the non-generic interface so that a null or non-criteria argument yields false
            // instead of a cast failure.
            return ((IEqualityComparer)m_Comparer).Equals(this, obj);
        }

        public override int GetHashCode()
        {
            return m_Comparer.GetHashCode();
        }

        /// <summary>
        /// A null argument gives false, because the comparer treats null as unequal.
        /// </summary>
        public bool Equals(ICoverCriteria other)
        {
            return m_Comparer.Equals(this, other);
        }
    }
}
