namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.From.V14.Impl
{
    /// <summary>
    /// The dependency from v14, as its users call it.
    /// </summary>
    public interface IDependencyFromV14
    {
    }
}
