namespace Siemens.Welrator.Lang.BlockInterface.Compile.OMSp
{
    /// <summary>
    /// The first level type info, as its users build and read it.
    /// </summary>
    public class FirstLevelTypeInfo
    {
    }
}
