namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo
{
    /// <summary>
    /// The debug block ident cache, as its users call it.
    /// </summary>
    public interface IDebugBlockIdentCache
    {
    }
}
