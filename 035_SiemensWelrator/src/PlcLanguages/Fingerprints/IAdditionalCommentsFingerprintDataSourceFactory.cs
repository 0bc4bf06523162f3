namespace Siemens.Welrator.PlcLanguages.Fingerprints
{
    /// <summary>
    /// The language service of a compile unit's language that adds the comments the language keeps itself (beside
    /// the network and block comments) to the comments fingerprint of a code block.
    /// </summary>
    public interface IAdditionalCommentsFingerprintDataSourceFactory : IFingerprintDataSourceFactory
    {
    }
}
