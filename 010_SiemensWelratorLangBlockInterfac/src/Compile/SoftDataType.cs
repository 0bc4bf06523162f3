namespace Siemens.Welrator.Lang.BlockInterface.Compile
{
    /// <summary>
    /// The soft data type, as its users build and read it.
    /// </summary>
    public class SoftDataType
    {
    }
}
