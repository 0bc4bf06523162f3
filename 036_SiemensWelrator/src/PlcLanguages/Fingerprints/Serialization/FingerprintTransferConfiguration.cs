namespace Siemens.Welrator.PlcLanguages.Fingerprints.Serialization
{
    /// <summary>
    /// The fingerprint transfer configuration values of the PLC languages, as IFingerprintContainerServices, OnlinePlusTargetUnmatchedDocumentStaticCache, OnlineUnitCache name them.
    /// </summary>
    public enum FingerprintTransferConfiguration
    {
        DefaultConfiguration
    }
}
