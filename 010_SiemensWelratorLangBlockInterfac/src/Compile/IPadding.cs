namespace Siemens.Welrator.Lang.BlockInterface.Compile
{
    /// <summary>
    /// The padding, as its users call it.
    /// </summary>
    public interface IPadding
    {
    }
}
