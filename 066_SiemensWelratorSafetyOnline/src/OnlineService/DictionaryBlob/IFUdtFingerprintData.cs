namespace Siemens.Welrator.Safety.Online.OnlineService.DictionaryBlob
{
    /// <summary>
    /// This class is a representation of the fingerprint of a F-UDT.
    /// </summary>
    internal interface IFUdtFingerprintData : IFFingerprintData
    {
        /// <summary>
        /// public id of the FCompliant attribute which is used in the declaration section of the online UDT
        /// </summary>
        string FCompliantAttributId { get; }

        /// <summary>
        /// Gets a boolean which represents if the UDT instance is failsafe compliant
        /// </summary>
        bool IsFCompliant { get; }
    }
}
