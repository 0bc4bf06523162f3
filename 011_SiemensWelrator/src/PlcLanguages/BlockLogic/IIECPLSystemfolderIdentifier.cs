using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Maps system folders to their ids and back.
    /// </summary>
    public interface IIECPLSystemfolderIdentifier
    {
        /// <summary>
        /// Given the object instance of an IECPLSystemFolder this method returns its Id.
        /// Input may be null or a folder object of a different type. This is handled as a user error.
        /// </summary>
        /// <param name="folderInstance">Instance of folder being queried.</param>
        /// <param name="throwOnError">Flag if an end will be thrown when an error occurs.</param>
        /// <returns>The system folder ID or if an error is occured and not handled by 
        /// an exception then id is defaulted to ProgramBlocksFolder.</returns>
        byte GetFolderId(ICoreObject folderInstance, bool throwOnError = false);

        /// <summary>
        /// Given a target and the id of a system folder this method returns its instance.
        /// Input may be null or a folder object of a different type. This is handled as a user error.
        /// </summary>
        /// <param name="controllerTarget">Target, may be null in which case an exception is thrown.</param>
        /// <param name="folderId">Id of folder being queried.</param>
        /// <param name="throwOnError">Flag if an end will be thrown when an error occurs.</param>
        /// <returns>The system folder instance or in an error occurs and is not handled by an exception then
        /// null is returned.</returns>
        ICoreObject GetFolderFromId(ICoreObject controllerTarget, SystemfolderId folderId, bool throwOnError = false);

    }
}
