#region Using-Directives
using System.Xml;
#endregion

namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo
{
    /// <summary>
    /// Common interface for all debug informations classes, which should implement the
    /// xml serialization/ deserialization methods.
    /// </summary>
    internal interface IDebugInformationObjectSerializable
    {
        /// <summary>
        /// Writes the block information element as xml.
        /// </summary>
        /// <returns>true, if debug information is valid, otherwise false.</returns>
        bool GetXml(XmlWriter writer);

        /// <summary>
        /// The method return true, if the debug information object ist completely intialized with default values.
        /// Otherwise the return value is false.
        /// </summary>
        /// <returns>true, if the debug information are default information, otherwise false.</returns>
        bool IsEmpty();

        /// <summary>
        /// Initialize debug information from xml.
        /// </summary>
        /// <param name="reader">The debug information in XML-format.</param>
        /// <returns>true, if the initialization are successful. Otherwise false.</returns>
        bool SetXml(XmlReader reader);
    }
}
