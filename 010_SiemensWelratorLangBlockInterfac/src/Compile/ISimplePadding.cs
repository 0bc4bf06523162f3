namespace Siemens.Welrator.Lang.BlockInterface.Compile
{
    /// <summary>
    /// The simple padding, as its users call it.
    /// </summary>
    public interface ISimplePadding
    {
    }
}
