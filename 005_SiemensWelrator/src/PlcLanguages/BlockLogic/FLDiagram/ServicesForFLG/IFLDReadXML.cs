using System.Xml;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.Serialization.FLG;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.ServicesForFLG
{
    /// <summary>
    /// Each overload reads from a different source and returns false when the content cannot be
    /// parsed.
    /// </summary>
    public interface IFLDReadXML
    {
        /// <summary>
        /// Reads a FLD XML document from a string
        /// </summary>
        /// <param name="content"></param>
        /// <returns></returns>
        bool TryReadXml(string content);

        /// <summary>
        /// Reads a FLD XML document from an XmlReader object
        /// </summary>
        /// <param name="content"></param>
        /// <returns></returns>
        bool TryReadXml(XmlReader content);

        /// <summary>
        /// reads from IFLGContent. the language object provides the serialization methods
        /// later a version conversion mechanism will be added
        /// </summary>
        /// <param name="content"></param>
        /// <returns></returns>
        bool TryReadXml(IFLGContent content);

        /// <summary>
        /// Reads a FLD XML document from IExchangeFLDContent object.
        /// 
        /// Special: this method will call ICompileUnit.Clear() before trying to parse the XML document.
        /// </summary>
        /// <returns></returns>
        bool TryReadXmlFromCompileUnit();
    }
}
