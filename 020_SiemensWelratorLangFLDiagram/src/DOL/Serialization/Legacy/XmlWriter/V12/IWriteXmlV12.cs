/*
 * Writes the legacy V12 XML and returns whether writing succeeded.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Legacy.XmlWriter.V12
{
    internal interface IWriteXmlV12
    {
        bool WriteXml();
    }
}
