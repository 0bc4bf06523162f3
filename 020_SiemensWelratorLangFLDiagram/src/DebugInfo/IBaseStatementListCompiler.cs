namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo
{
    /// <summary>
    /// The base statement list compiler, as its users call it.
    /// </summary>
    public interface IBaseStatementListCompiler
    {
    }
}
