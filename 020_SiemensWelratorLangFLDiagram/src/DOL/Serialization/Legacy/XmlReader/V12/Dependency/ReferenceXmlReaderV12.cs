namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.XmlReader.V12.Dependency
{
    /// <summary>
    /// The reference xml reader v12, as its users build and read it.
    /// </summary>
    public class ReferenceXmlReaderV12
    {
    }
}
