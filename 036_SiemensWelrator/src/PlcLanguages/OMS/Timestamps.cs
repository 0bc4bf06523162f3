namespace Siemens.Welrator.PlcLanguages.OMS
{
    /// <summary>
    /// Timestamps a block keeps for its online representation: CompileHead, when the block's head (its comments
    /// and header data) was last compiled.
    /// </summary>
    public enum Timestamps
    {
        CompileHead
    }
}
