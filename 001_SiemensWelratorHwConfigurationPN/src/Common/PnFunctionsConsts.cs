namespace Siemens.Welrator.HwConfiguration.PNFunctions
{
    /// <summary>Names and values the SDB strategies share: the method arguments that carry IOCR entries, the update time attribute, the PROFINET EtherType.</summary>
    internal static class PnFunctionsConsts
    {
        /// <summary>The argument that carries the (first) IOCR entry a frame gives.</summary>
        public const string IOCREntry = "IOCREntry";

        /// <summary>The argument that carries the IOCR entry of the second frame.</summary>
        public const string IOCREntry2 = "IOCREntry2";

        public const string PnIoSdbUpdateTime = "PnIoSdbUpdateTime";

        /// <summary>The EtherType of PROFINET real-time frames.</summary>
        public const int c_Ethertype = 0x8892;
    }
}
