using System;

namespace Siemens.Welrator.Safety.Tia.OnlineService.OnlineAccessLayer.Oms
{
    /// <summary>
    ///     Transfers raw data from OmsObject over OmsvReadWriteSubscribeHandler to OmsvReadWriteSubscribeBl and
    ///     OmsvReadWritePropertyBl.
    /// </summary>
    internal class RawOnlineDataDto
    {
        /// <summary>
        /// This is the raw payload as read; decoding it is left to the converters.
        /// </summary>
        internal byte[] OmsByteArray { get; set; }
        internal uint OverallSignature { get; set; }
        internal Version Version { get; set; }
        /// <summary>
        /// When false, the data read is incomplete and consumers should not treat it as a full
        /// program.
        /// </summary>
        internal bool CouldCollectAllData { get; set; }
    }
}
