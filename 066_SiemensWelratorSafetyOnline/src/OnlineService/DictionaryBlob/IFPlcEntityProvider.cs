namespace Siemens.Welrator.Safety.Online.OnlineService.DictionaryBlob
{
    /// <summary>
    /// The interface of the type cast of the failsafe plc entity provider.
    /// Mainly used for testing purposes. 
    /// </summary>
    internal interface IFPlcEntityProvider
    {
        /// <summary>
        /// Gets the fingerprint data of the provider
        /// </summary>
        IFFingerprintData FFingerprint { get; }
    }
}
