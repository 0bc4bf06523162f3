using System.Xml;
using Siemens.Automation.CommonServices;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    #region IInternalDataExchange Interface
    /// <summary>
    /// Interface for internal data exchange
    /// </summary>
    public interface IInternalDataExchange
    {
        /// <summary>
        /// Gets or sets the feedback context.
        /// </summary>
        /// <value>The feedback context.</value>
        IFeedbackContext FeedbackContext { get; set; }

        /// <summary>
        /// Imports XML.
        /// </summary>
        /// <param name="xmlFile">The XML file.</param>
        /// <param name="flags">The flags.</param>
        void ImportXML(string xmlFile, ImportFlags flags);

        /// <summary>
        /// Imports XML.
        /// </summary>
        /// <param name="reader">The reader.</param>
        /// <param name="flags">The flags.</param>
        void ImportXML(XmlReader reader, ImportFlags flags);

        /// <summary>
        /// Import XML - used for copy and paste and import
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="flags"></param>
        /// <param name="version"></param>
        /// <param name="schemaInstance"></param>
        /// <param name="log"></param>
        void ImportXML(XmlReader reader, ImportFlags flags, string version, bool schemaInstance, VELVOTROLibraryCreationLog log);

        /// <summary>
        /// Exports XML into an xml file.
        /// </summary>
        /// <param name="xmlFile">The XML file.</param>
        void ExportXML(string xmlFile);

        /// <summary>
        /// Exports an xml file into a stream.
        /// </summary>
        /// <param name="writer">The writer.</param>
        /// <param name="flags">The flags.</param>
        void ExportXML(XmlWriter writer, ExportFlags flags);

    }
    #endregion
}
