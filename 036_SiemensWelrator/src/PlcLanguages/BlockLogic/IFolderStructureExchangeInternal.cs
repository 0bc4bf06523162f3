namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    using Siemens.Automation.ObjectFrame;
    using System.Collections.Generic;
    using System.Xml;

    /// <summary>
    /// Interface for internal use of import and export of the folder structure.
    /// </summary>
    public interface IFolderStructureExchangeInternal
    {
        /// <summary>
        /// Function to export the folder structure to an xml file.
        /// </summary>
        /// <param name="objectsToExport">Core object dictionary, which determines the root folders.</param>
        /// <param name="objectNameToExport">Object name if a single block is exported.</param>
        /// <returns>Xml document.</returns>
        XmlDocument ExportFolderStructureToXml(IDictionary<string, ICoreObject> objectsToExport, string objectNameToExport);

        /// <summary>
        /// Fucntion init for import from xml node.
        /// </summary>
        /// <param name="node">Xml node.</param>
        void Initialize(XmlNode node);
    }
}
