namespace Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER.Implementation
{
    #region using

    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using InternalQuality.Annotations;

    #endregion

    /// <summary>
    /// The cover criteria a module is conform to in one direction, read from the module's channels and parameters
    /// each time (see <see cref="CoverCriteriaForCodeBlock" /> for the detached copy a code block keeps).
    /// </summary>
    public class CoverCriteriaForModule : CoverCriteriaBase, ICoverCriteria, IEquatable<ICoverCriteria>
    {
        [NotNull] private readonly IEqualityComparer<ICoverCriteria> m_Comparer = CoverCriteriaComparer.GetComparer();
        [NotNull] private readonly ICoverModule m_CoverModule;

        public CoverCriteriaForModule([NotNull] ICoverModule coverModule, Direction direction)
        {
            if (coverModule == null)
            {
                throw new ArgumentNullException("coverModule");
            }

            m_CoverModule = coverModule;
            Direction = direction;
        }

        private IFModule Module => m_CoverModule.Module;

        /// <summary>
        /// The module names no additional value; criteria of version 0 carry none (see IsAdditionalValueEnabledFor).
        /// </summary>
        public uint AdditionalValue => 0;

        /// <summary>
        /// Channel granular passivation (the module's ChannelPassivation, as the compiler's NoRioNoChG selection reads it).
        /// </summary>
        public bool ChannelGranularPassivation => Module.ModuleInformation.ChannelPassivation != 0;

        public uint CountBool8 => CountChannels(ProfisafeDataType.Bool_8);

        public uint CountComposite => CountChannels(ProfisafeDataType.Composite);

        public uint CountDint => CountChannels(ProfisafeDataType.DInt);

        public uint CountInt => CountChannels(ProfisafeDataType.Int);

        public uint CountReal => CountChannels(ProfisafeDataType.Real);

        public uint CountU8U8 => CountChannels(ProfisafeDataType.U8U8);

        public ushort CoverCriteriaVersion => 0;

        /// <summary>
        /// A module with input and output channels gets two in/out criteria (070's cover generator factory takes the
        /// in/out part generators for exactly two, a single direction generator for one that is not in/out).
        /// </summary>
        public bool IsInOut => Module.IsInput && Module.IsOutput;

        /// <summary>
        /// F_Par_Version 0 is PROFIsafe V1; version 1 is V2, with the 32 bit CRC seed (F_CRC_Seed 1) V2XP, as 070's module
        /// driver criteria map them.
        /// </summary>
        public ProfisafeMode PsMode
        {
            get
            {
                if (Module.ModuleInformation.FParVersionMode == 0)
                {
                    return ProfisafeMode.V1;
                }
                return Module.ModuleInformationExtension.F_CRC_Seed == 1 ? ProfisafeMode.V2XP : ProfisafeMode.V2;
            }
        }

        /// <summary>
        /// F_Passivation 1 (passivation per channel with the RIO profile), as the compiler and the hardware signature read it.
        /// </summary>
        public bool RioMode => Module.ModuleInformationExtension.F_Passivation == 1;

        /// <summary>
        /// Not in RIO mode, channel passivation supported and no CRC seed (as the hardware signature's HasSiemensQualifier).
        /// </summary>
        public bool SiemensQualifier => !RioMode
                                        && Module.ModuleInformation.ChannelPassivationSupported == 1
                                        && !Module.ModuleInformationExtension.F_CRC_Seed_Supported;

        public Direction Direction { get; }

        protected override ICoverCriteria GetCoverCriteria()
        {
            return this;
        }

        private uint CountChannels(ProfisafeDataType dataType)
        {
            return (uint)Module.FChannels.Count(
                c => c.DataType == dataType && (Direction == Direction.Input ? c.IsInput : c.IsOutput));
        }

        public override bool Equals(object obj)
        {
            return ((IEqualityComparer)m_Comparer).Equals(this, obj);
        }

        public override int GetHashCode()
        {
            return m_Comparer.GetHashCode(this);
        }

        public bool Equals(ICoverCriteria other)
        {
            return m_Comparer.Equals(this, other);
        }
    }
}
