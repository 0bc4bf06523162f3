namespace Siemens.Welrator.Lang.BlockInterface.Core.Storage
{
    /// <summary>
    /// The type flags values its users tell apart.
    /// </summary>
    public enum TypeFlags
    {
    }
}
