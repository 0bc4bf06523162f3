namespace Siemens.Welrator.Lang.BlockInterface.Core.Storage
{
    /// <summary>
    /// The xml block part, as its users build and read it.
    /// </summary>
    public class XmlBlockPart
    {
    }
}
