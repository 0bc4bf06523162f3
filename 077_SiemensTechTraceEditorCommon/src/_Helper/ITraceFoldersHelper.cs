using Siemens.Automation.ObjectFrame;

namespace Siemens.TechTrace.Editor.Common._Helper
{
    /// <summary>
    /// Defines helper methods for evaluating traces, locating trace folders and checking for folder types.
    /// </summary>
    /// <remarks>
    /// Trace Structure:
    ///     Trace Folder (Range)
    ///         -Configuration Definition (Culture)
    ///             -Record:
    ///                 Trace records               (sub type recordFolder)
    ///                 Combined Trace records      (sub type recordFolder)                 
    ///             -Historical:  
    ///                 -Active trace only      (sub type measurementsFolder)              
    ///                 -Measurements folder    (sub type snapshotFolder)
    ///                     Measurements
    ///                 -Snapshots folder       (sub type combinedTraceRecordFolder)     
    ///                     Snapshots
    /// </remarks>
    interface ITraceFoldersHelper
    {
        /// <summary>
        /// Gets the first TraceFolderData starting at the device level, ignores device.
        /// </summary>
        ICoreObject GetFirstTraceFolderData(ICoreObject deviceCoreObject);

        /// <summary>
        /// Gets the first LTT folder data.
        /// </summary>
        ICoreObject GetFirstLttFolderData(ICoreObject deviceCoreObject);

        /// <summary>
        /// Iterate upwards until the specified type folder is found
        /// </summary>
        ICoreObject GetTypeFolderUpwards(ICoreObject startCoreObject, string typeFolderName);

        /// <summary>
        /// Gets the TraceFolderData up until specified subtype.
        /// If no traceFolderData found, breaks. Returns first trace folder found.
        /// </summary>
        ICoreObject GetTypeFolderDownwards(ICoreObject traceFolderData, string typeFolderName);

        /// <summary>
        /// Gets the first distributed trace folder.
        /// </summary>
        ICoreObject GetFirstDistributedTraceFolder(ICoreObject deviceCoreObject);

        /// <summary>
        /// Gets the first distributed trace folder.
        /// </summary>
        ICoreObject GetFirstLttDistributedTraceFolder(ICoreObject deviceCoreObject);

        /// <summary>
        /// Checks if the subtype of the given CoreObject is the folder/subfolder with the given subtype
        /// </summary>
        /// <returns>true if the CoreObject is the given (sub)folder</returns>
        /// <remarks>The given subtype expects the folder/subfolder name without an ending "Folder"</remarks>
        bool IsSpecificFolder(ICoreObject coreObject, string subtype);

        /// <summary>
        /// Checks if the subtype of the given CoreObject is the given subfolder
        /// </summary>
        /// <returns>true if the CoreObject has the given subtype and is not a folder</returns>
        /// <remarks>The given subtype expects the folder/subfolder name without an ending "Folder"</remarks>
        bool IsSpecificSubfolder(ICoreObject coreObject, string subtype);

        /// <summary>
        /// Checks if the subtype of the given CoreObject is the ltt folder
        /// </summary>
        /// <returns>true if the CoreObject is the ltt folder</returns>
        /// <remarks>The given subtype expects the folder/subfolder name without an ending "Folder"</remarks>
        bool IsLttFolder(ICoreObject coreObject);

        /// <summary>
        /// Checks if the subtype of the given CoreObject is the given ltt subfolder
        /// </summary>
        /// <returns>true if the CoreObject has the given ltt subfolder</returns>
        /// <remarks>The given subtype expects the folder/subfolder name without an ending "Folder"</remarks>
        bool IsLttSubfolder(ICoreObject coreObject);

        /// <summary>
        /// Checks if the subtype of the given CoreObject is the ltt record folder
        /// </summary>
        /// <returns>true if the CoreObject is the ltt record folder</returns>
        /// <remarks>The given subtype expects the folder/subfolder name without an ending "Folder"</remarks>
        bool IsLttRecordFolder(ICoreObject coreObject);

        /// <summary>
        /// Checks if the subtype of the given CoreObject is the given ltt record subfolder
        /// </summary>
        /// <returns>true if the CoreObject has the given ltt record subfolder</returns>
        /// <remarks>The given subtype expects the folder/subfolder name without an ending "Folder"</remarks>
        bool IsLttRecordSubfolder(ICoreObject coreObject);

        /// <summary>
        /// Checks if the subtype of the given CoreObject is the ltt combined record folder
        /// </summary>
        /// <returns>true if the CoreObject is the ltt combined record folder</returns>
        /// <remarks>The given subtype expects the folder/subfolder name without an ending "Folder"</remarks>
        bool IsLttCombinedRecordFolder(ICoreObject coreObject);

        /// <summary>
        /// Checks if the subtype of the given CoreObject is the given ltt combined record subfolder
        /// </summary>
        /// <returns>true if the CoreObject has the given ltt combined record subfolder</returns>
        /// <remarks>The given subtype expects the folder/subfolder name without an ending "Folder"</remarks>
        bool IsLttCombinedRecordSubfolder(ICoreObject coreObject);

        /// <summary>
        /// Checks if the subtype of the given CoreObject is the record folder
        /// </summary>
        /// <returns>true if the CoreObject is the record folder</returns>
        /// <remarks>The given subtype expects the folder/subfolder name without an ending "Folder"</remarks>
        bool IsRecordFolder(ICoreObject coreObject);

        /// <summary>
        /// Checks if the subtype of the given CoreObject is the record subfolder
        /// </summary>
        /// <returns>true if the CoreObject has the given record subfolder</returns>
        /// <remarks>The given subtype expects the folder/subfolder name without an ending "Folder"</remarks>
        bool IsRecordSubFolder(ICoreObject coreObject);

        /// <summary>
        /// Checks if the subtype of the given CoreObject is the combined record folder
        /// </summary>
        /// <returns>true if the CoreObject is the combined record folder</returns>
        /// <remarks>The given subtype expects the folder/subfolder name without an ending "Folder"</remarks>
        bool IsCombinedRecordFolder(ICoreObject coreObject);

        /// <summary>
        /// Checks if the subtype of the given CoreObject is the combined record subfolder
        /// </summary>
        /// <returns>true if the CoreObject has the given combined record subfolder</returns>
        /// <remarks>The given subtype expects the folder/subfolder name without an ending "Folder"</remarks>
        bool IsCombinedRecordSubFolder(ICoreObject coreObject);
    }
}
