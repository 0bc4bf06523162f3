using System.Xml;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame
{
    /// <summary>
    /// Interface to serialize DragndDrop data to xml
    /// </summary>
    public interface IDnDData
    {
        /// <summary>
        /// Serialize data to xml
        /// </summary>
        /// <param name="writer">Xml stream</param>
        void GetDnDData(XmlWriter writer);
        /// <summary>
        /// Deserialize data from xml
        /// </summary>
        /// <param name="reader"></param>
        void SetDnDData(XmlReader reader);
    }
}
