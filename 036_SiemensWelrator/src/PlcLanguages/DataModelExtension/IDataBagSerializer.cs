/*
 * Returns content as a sequence of XML elements rather than as one element.
 */
using System.Collections.Generic;
using System.Xml.Linq;

namespace Siemens.Welrator.PlcLanguages.DataModelExtension
{
    public interface IDataBagSerializer
    {
        IEnumerable<XElement> GetSerializedContent();
    }
}
