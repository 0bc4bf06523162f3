namespace Siemens.Welrator.Lang.BlockLogic.Openness.Fingerprints
{
    /// <summary>
    /// Why the fingerprints of a block could not be given (FingerprintException): the block is not
    /// consistent, or its fingerprints are not valid.
    /// </summary>
    public enum ErrorId
    {
        NotValid,
        NotConsistent
    }
}
