/*
 * Returns a host's content as one XML element, optionally in reduced form.
 */
using System.Xml.Linq;

namespace Siemens.Welrator.PlcLanguages.DataModelExtension
{
    public interface IDataBagHostSerializer
    {
        XElement GetSerializedContent(bool processReducedContent);
    }
}
