namespace Siemens.Welrator.Lang.Build.DOLInternal.MakeConfiguration
{
    /// <summary>
    /// The make tree node, as its users call it.
    /// </summary>
    public interface IMakeTreeNode
    {
    }
}
