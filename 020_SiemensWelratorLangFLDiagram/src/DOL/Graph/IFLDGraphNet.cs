/*
 * Takes a compile unit as an XML document and reports success as a bool.
 */
using System.Xml;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Graph
{
    public interface IFLDGraphNet
    {
        bool SetGraphClassicMigrationCompileUnitXml(XmlDocument docCU);
    }
}
