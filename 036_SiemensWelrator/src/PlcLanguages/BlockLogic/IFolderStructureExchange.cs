namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    using Siemens.Automation.ObjectFrame;
    using System.Collections.Generic;

    /// <summary>
    /// Interface for import and export of the folder structure.
    /// </summary>
    public interface IFolderStructureExchange
    {
        /// <summary>
        /// Function to export the folder structure to an xml file.
        /// </summary>
        /// <param name="saveFolderName">Path where the xml file is created.</param>
        /// <param name="objectsToExport">Core object dictionary, which determines the root folders.</param>
        void ExportFolderStructureToXml(string saveFolderName, IDictionary<string, ICoreObject> objectsToExport);

        /// <summary>
        /// Finds an object by folder and object name.
        /// </summary>
        ICoreObject GetFolderCoreObject(string foldername, string objectName);


        /// <summary>
        /// This function is like GetFolderCoreObjectFromProject, but the project to search in is always the project library
        /// </summary>
        ICoreObject GetFolderCoreObjectFromProjLib(string objectName);

        /// <summary>
        /// Function to regenerate the folder structure.
        /// </summary>
        /// <param name="rootObjects">Dictionary with root objects.</param>
        void RegenerateFolderStructure(Dictionary<string, ICoreObject> rootObjects);

        /// <summary>
        /// Property to check if the xml is already initialized.
        /// </summary>
        bool IsInitialized { get; }

        /// <summary>
        /// Initialize function for import from file.
        /// </summary>
        /// <param name="filePath">File path.</param>
        void Initialize(string filePath);

        /// <summary>
        /// On false, correctPath gives the folder the object should have gone to.
        /// </summary>
        bool DetermineIfImportedToTheRightFolder(string objectName, ICoreObject parentFolder, out string correctPath);

        /// <summary>
        /// Returns a list of logical blocks names, which do not have unique type/name combination in Libraries,
        /// ProjectLibraries, ProjectSpecificLibraries.
        /// </summary>
        List<string> FetchDuplicateTypeNames();

    }
}
