namespace Siemens.Welrator.Lang.Build.DOLInternal.MakeConfiguration
{
    using Siemens.Welrator.Lang.Build.DOLInternal.MakeEntityProvider;
    using Siemens.Welrator.Lang.Build.DOLInternal.MakeModel;

    /// <summary>
    /// The make tree node, as its users call it.
    /// </summary>
    public interface IMakeTreeNode
    {
        MakeEntityId Id { get; }

        IMakeSourceEntity RuntimeEntity { get; }
    }
}
