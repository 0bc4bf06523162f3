/*
 * Writes the legacy V11 XML and returns whether writing succeeded.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.XmlWriter.V11
{
    internal interface IWriteXmlV11
    {
        bool WriteXml();
    }
}
