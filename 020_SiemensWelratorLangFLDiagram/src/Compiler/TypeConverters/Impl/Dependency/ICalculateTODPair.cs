namespace Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Impl.Dependency
{
    /// <summary>
    /// The calculate todpair, as its users call it.
    /// </summary>
    public interface ICalculateTODPair
    {
    }
}
