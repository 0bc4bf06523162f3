namespace Siemens.Welrator.Lang.BlockLogic.SplTypeInfo
{
    /// <summary>
    /// The symbolic type info, as its users call it.
    /// </summary>
    public interface ISymbolicTypeInfo
    {
    }
}
