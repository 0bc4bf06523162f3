using System.Xml;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.Serialization.FLG;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.ServicesForFLG
{
    /// <summary>
    /// Every TryWriteXml overload returns false when the compile unit cannot be written.
    /// </summary>
    public interface IFLDWriteXml
    {
        /// <summary>
        /// Converts the compile unit into a string representation
        /// </summary>
        /// <param name="content"></param>
        /// <returns></returns>
        bool TryWriteXml(out string content);

        /// <summary>
        /// Converts the compile unit into a xml writer object
        /// </summary>
        /// <param name="content"></param>
        /// <returns></returns>
        bool TryWriteXml(XmlWriter content);

        /// <summary>
        /// writes to IFLGContent. the language object provides the serialization methods
        /// later a version conversion mechanism will be added
        /// </summary>
        /// <param name="content"></param>
        /// <returns></returns>
        bool TryWriteXml(IFLGContent content);

        /// <summary>
        /// Converts the compile unit in an IExchangeFLDContent object.
        /// </summary>
        /// <returns></returns>
        bool TryWriteXmlToCompileUnit();
    }
}
