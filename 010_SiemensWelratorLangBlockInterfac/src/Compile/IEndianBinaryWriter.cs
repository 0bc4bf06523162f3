namespace Siemens.Welrator.Lang.BlockInterface.Compile
{
    /// <summary>
    /// The endian binary writer, as its users call it.
    /// </summary>
    public interface IEndianBinaryWriter
    {
    }
}
