namespace Siemens.Welrator.Lang.BlockInterface.Compile.OMSp
{
    /// <summary>
    /// The plain structure, as its users build and read it.
    /// </summary>
    public class PlainStructure
    {
    }
}
