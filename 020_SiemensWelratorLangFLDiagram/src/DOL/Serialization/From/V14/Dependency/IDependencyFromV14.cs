namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.From.V14.Dependency
{
    /// <summary>
    /// What reading a network of the V14 exchange form depends on.
    /// </summary>
    public interface IDependencyFromV14
    {
    }
}
