using System;

namespace Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER.Implementation
{
    /// <summary>
    /// The criteria of one channel of a cover criteria (see <see cref="CoverCriteriaBase.GetAllCoverChannelCriterias" />).
    /// Lengths as the diverse module data structure gives them: value bytes BOOL8 1, INT 2, DINT 4, REAL 2, U8U8 2,
    /// composite (USINT, USINT, REAL) 5; one qualifier bit (sub channel) a channel, eight for a BOOL8 byte.
    /// </summary>
    internal class CoverChannelCriteria : ICoverChannelCriteria
    {
        public CoverChannelCriteria(ICoverCriteria coverCriteria, ProfisafeDataType dataType, uint channelNumberOfMyDirection)
        {
            CoverCriteria = coverCriteria;
            DataType = dataType;
            ChannelNumberOfMyDirection = channelNumberOfMyDirection;
        }

        public ProfisafeDataType DataType { get; }

        public Direction Direction => CoverCriteria.Direction;

        public uint ChannelNumberOfMyDirection { get; }

        public uint BitLength
        {
            get
            {
                switch (DataType)
                {
                    case ProfisafeDataType.Bool_8: return 8;
                    case ProfisafeDataType.DInt: return 32;
                    case ProfisafeDataType.Composite: return 40;
                    default: return 16;
                }
            }
        }

        public uint SubChannelCount => DataType == ProfisafeDataType.Bool_8 ? 8u : 1u;

        public ICoverCriteria CoverCriteria { get; }

        /// <summary>
        /// INT and DINT analogs need their own Q analog convert (one Q_CONVERT_n per eight of them).
        /// </summary>
        public bool QAnalogConvertNeeded => DataType == ProfisafeDataType.Int || DataType == ProfisafeDataType.DInt;

        public bool Equals(ICoverChannelCriteria other)
        {
            return other != null && other.DataType == DataType && other.ChannelNumberOfMyDirection == ChannelNumberOfMyDirection
                && Equals(other.CoverCriteria, CoverCriteria);
        }

        public override bool Equals(object obj) => Equals(obj as ICoverChannelCriteria);

        public override int GetHashCode() => ((int)DataType * 397) ^ (int)ChannelNumberOfMyDirection;

        public override string ToString() => $"{Direction} channel {ChannelNumberOfMyDirection} ({DataType})";
    }
}
