namespace Siemens.Welrator.Lang.BlockInterface.Compile
{
    /// <summary>
    /// The function block padding, as its users call it.
    /// </summary>
    public interface IFunctionBlockPadding
    {
    }
}
