using System.Xml;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Interface implemented by all test and inspection code blocks (MTH, CB, BRIVOBEX, graph)
    /// </summary>
    public interface ITestInspectionCodeBlock : ICodeBlock
    {
        /// <summary>
        /// Create extension data from reader (XML) and store object as client extension.
        /// </summary>
        /// <param name="reader">XML stream</param>
        /// <param name="flags">Import flags</param>
        void ImportClientExtensionData(XmlReader reader, ImportFlags flags);

        /// <summary>
        /// Store client extension as XML in stream.
        /// </summary>
        /// <param name="writer">XML stream</param>
        /// <param name="flags">Export flags</param>
        void ExportClientExtensionData(XmlWriter writer, ExportFlags flags);
    }
}
