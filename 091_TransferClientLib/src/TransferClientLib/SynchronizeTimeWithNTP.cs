/*
 * Models an NTP synchronization report: a code, a message, a percentage and a value holding the
 * client sync time as a 64-bit integer.
 */
using System;

namespace TransferClientLib
{

    #region Model

    public class NTPSyncInfo
    {

        public int Code { get; set; }

        public string Message { get; set; }

        public TimeData Value { get; set; }

        public int Percent { get; set; }

    }

    public class TimeData
    {

        public Int64 NTPClientSyncTime { get; set; }

    }

    #endregion

}
