using System.Xml.Linq;

namespace Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions
{
    /// <summary>
    /// Reads the attributes of XML elements.
    /// </summary>
    public static class XElementExtensions
    {
        /// <summary>
        /// The value of the element's attribute of that name; null where the element has no such attribute.
        /// </summary>
        public static string GetAttributeValue(this XElement element, string attributeName)
        {
            return element.Attribute(attributeName)?.Value;
        }
    }
}
