/*
 * Stores online and offline base ids with their CRCs and decides at construction whether each pair
 * matches. Nothing changes afterwards.
 */
using Siemens.Welrator.Safety.F_AL.BL.Interfaces;

namespace Siemens.Welrator.Safety.F_AL.BL.Implementations
{
    public class OnlineOfflineFBaseIdComparisonResult : IOnlineOfflineFBaseIdComparisonResult
    {
        public long OnlineFBaseId
        {
            get;
            private set;
        }

        public long OfflineFBaseId
        {
            get;
            private set;
        }

        public uint OnlineFBaseIdCrc
        {
            get;
            private set;
        }

        public uint OfflineFBaseIdCrc
        {
            get;
            private set;
        }

        public bool OnlineOfflineFBaseIdEquality
        {
            get;
            private set;
        }

        public bool OnlineOfflineFBaseIdCrcEquality
        {
            get;
            private set;
        }

        public OnlineOfflineFBaseIdComparisonResult(
            long onlineFBaseId, long offlineFBaseId,
            uint onlineFBaseIdCrc, uint offlineFBaseIdCrc
            )
        {
            OnlineFBaseId = onlineFBaseId;
            OfflineFBaseId = offlineFBaseId;
            OnlineFBaseIdCrc = onlineFBaseIdCrc;
            OfflineFBaseIdCrc = offlineFBaseIdCrc;

            // The two comparisons are independent. Example: equal ids 5 and 5 with CRCs 7 vs 8
            // give true for the id and false for the CRC.
            OnlineOfflineFBaseIdEquality = onlineFBaseId == offlineFBaseId;
            OnlineOfflineFBaseIdCrcEquality = onlineFBaseIdCrc == offlineFBaseIdCrc;
        }
    }
}
