namespace Siemens.Welrator.Safety.Online.OnlineService.DictionaryBlob
{
    /// <summary>
    /// The interface of the sys info db fingerprint data
    /// </summary>
    internal interface IFSysInfoDbFingerprintData : IFBlockFingerprintData
    {
        /// <summary>
        /// public id of the folder signature attribute which is used in the declaration section of the online block
        /// </summary>
        string FolderSignaturesAttributeId { get; }

        /// <summary>
        /// Gets the folder signatures which contain all signatures of existing plc blocks
        /// </summary>
        string FolderSignatures { get; }
    }
}
