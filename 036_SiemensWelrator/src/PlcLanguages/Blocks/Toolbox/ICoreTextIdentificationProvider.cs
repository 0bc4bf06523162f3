namespace Siemens.Welrator.PlcLanguages.Blocks.Toolbox
{
    /// <summary>
    /// The core text identification provider of the PLC languages (named by CommentsFingerprintDataSource).
    /// </summary>
    public interface ICoreTextIdentificationProvider
    {
    }
}
