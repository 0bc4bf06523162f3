using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER.Implementation
{
    public abstract class CoverCriteriaBase
    {
        /// <summary>
        /// Whether a criteria of this version carries an additional value (part of the cover's name): version 0, the
        /// criteria before the additional value, does not; every later version does.
        /// </summary>
        public static bool IsAdditionalValueEnabledFor(ushort coverCriteriaVersion)
        {
            return coverCriteriaVersion > 0;
        }

        /// <summary>
        /// The criteria a derived class stands for.
        /// </summary>
        protected abstract ICoverCriteria GetCoverCriteria();

        /// <summary>
        /// One channel criteria per channel the criteria counts, numbered from 0 in its direction, by data type in
        /// the order the cover's name lists the counts (BOOL8, INT, DINT, REAL, U8U8, composite). Not sorted
        /// afterwards: the Profisafe data structure reads byte and qualifier positions from this order.
        /// </summary>
        public IEnumerable<ICoverChannelCriteria> GetAllCoverChannelCriterias()
        {
            var coverCriteria = GetCoverCriteria();
            var channels = new List<ICoverChannelCriteria>();
            AddChannels(channels, coverCriteria, ProfisafeDataType.Bool_8, coverCriteria.CountBool8);
            AddChannels(channels, coverCriteria, ProfisafeDataType.Int, coverCriteria.CountInt);
            AddChannels(channels, coverCriteria, ProfisafeDataType.DInt, coverCriteria.CountDint);
            AddChannels(channels, coverCriteria, ProfisafeDataType.Real, coverCriteria.CountReal);
            AddChannels(channels, coverCriteria, ProfisafeDataType.U8U8, coverCriteria.CountU8U8);
            AddChannels(channels, coverCriteria, ProfisafeDataType.Composite, coverCriteria.CountComposite);
            return channels;
        }

        private static void AddChannels(List<ICoverChannelCriteria> channels, ICoverCriteria coverCriteria, ProfisafeDataType dataType, uint count)
        {
            for (uint i = 0; i < count; i++)
            {
                channels.Add(new CoverChannelCriteria(coverCriteria, dataType, (uint)channels.Count));
            }
        }
    }
}
