namespace Siemens.Welrator.Lang.BlockInterface
{
    /// <summary>
    /// The block type family values its users tell apart.
    /// </summary>
    public enum BlockTypeFamily
    {
    }
}
