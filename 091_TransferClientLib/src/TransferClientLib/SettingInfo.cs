/*
 * Settings model pairing a 64-bit date-time value with two boolean flags.
 */
using System;

namespace TransferClientLib
{

    public class SettingInfo
    {
        public Int64 DateTime { get; set; }

        public bool NetworkDiscovery { get; set; }

        public bool HaveRemoteAccount { get; set; }
    }
}
