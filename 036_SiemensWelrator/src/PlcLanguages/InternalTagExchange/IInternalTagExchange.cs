/*
 * Imports a tag table from an XmlReader and exports one to an XmlWriter, and each operation
 * returns a bool.
 */
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.PlcLanguages.InternalTagExchange
{
    public interface IInternalTagExchange
    {
        bool ImportXML(ICoreObject tagtable, System.Xml.XmlReader reader);
        bool ExportXML(ICoreObject tagtable, System.Xml.XmlWriter xmlWriter);
     }
}
