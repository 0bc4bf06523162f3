namespace Siemens.Welrator.Lang.BlockInterface.DOLExternal
{
    /// <summary>
    /// The section values its users tell apart.
    /// </summary>
    public enum Section
    {
    }
}
