namespace Siemens.Welrator.Lang.BlockInterface.Core.Storage
{
    /// <summary>
    /// The xml dbpart, as its users build and read it.
    /// </summary>
    public class XmlDBPart
    {
    }
}
