namespace Siemens.Welrator.Lang.Build.DOLInternal.MakeConfiguration
{
    /// <summary>
    /// The make node ordering, as its users build and read it.
    /// </summary>
    public enum MakeNodeOrdering
    {
        None,
        AnyOrder,
    }
}
