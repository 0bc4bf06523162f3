// Stands in for the host framework's Siemens.Automation.DomainServices.FolderService interface IFolderService, as the PLC languages name it.
namespace Siemens.Automation.DomainServices.FolderService
{
    public interface IFolderService
    {
        /// <summary>The folder below the object where objects of the named type belong; null where there is none (with create, it is made).</summary>
        Siemens.Automation.ObjectFrame.ICoreObject GetAppropriateFolder(Siemens.Automation.ObjectFrame.ICoreObject parent, string typeName, bool create, bool checkAccess);

        Siemens.Automation.ObjectFrame.ICoreObject GetAppropriateFolder(Siemens.Automation.ObjectFrame.ICoreObject parent, Siemens.Automation.ObjectFrame.Meta.IObjectTypeInfo objectType, bool createIfNotExits);

        Siemens.Automation.ObjectFrame.ICoreObject GetAppropriateFolder(Siemens.Automation.ObjectFrame.ICoreObject parent, string typeName, bool create);

        /// <summary>The folder of the named type within the scope object (its device or library); null where there is none.</summary>
        Siemens.Automation.ObjectFrame.ICoreObject FindAppropriateFolder(Siemens.Automation.ObjectFrame.ICoreObject scope, string typeName);

        /// <summary>The subfolder of the given identifier below the folder, made where it is missing; null where none can be.</summary>
        Siemens.Automation.ObjectFrame.ICoreObject GetAppropriateSubFolder(Siemens.Automation.ObjectFrame.ICoreObject folder, string identifier);

        /// <summary>A new folder below the given one.</summary>
        Siemens.Automation.ObjectFrame.ICoreObject CreateFolder(Siemens.Automation.ObjectFrame.ICoreObject parent);

        /// <summary>A new folder of the named folder type (e.g. "ProgramBlocksFolder.Subfolder") below the given one.</summary>
        Siemens.Automation.ObjectFrame.ICoreObject CreateFolderByTypeName(Siemens.Automation.ObjectFrame.ICoreObject parent, string folderTypeName);

        /// <summary>Whether the object may be inserted below the target (a folder, a device).</summary>
        bool IsInsertable(Siemens.Automation.Basics.Browsing.IBrowsable target, Siemens.Automation.ObjectFrame.ICoreObject objectToInsert);

        /// <summary>Whether the meta of the project defines the folder type.</summary>
        bool IsDefinedInMeta(string folderTypeName);

        /// <summary>Whether a folder can be made below the parent.</summary>
        bool CanCreateFolder(Siemens.Automation.ObjectFrame.ICoreObject parent);

        /// <summary>Whether a folder of the core folder type can be made below the parent.</summary>
        bool CanCreateFolder(Siemens.Automation.ObjectFrame.ICoreObject parent, Siemens.Automation.ObjectFrame.Meta.IObjectTypeInfo folderType);

        /// <summary>What the meta says about the folders: which folder types hold which element types.</summary>
        IFolderServiceMeta FolderServiceMeta { get; }

        /// <summary>Deletes the folders with what they hold.</summary>
        void DeleteFolders(System.Collections.Generic.IEnumerable<Siemens.Automation.ObjectFrame.ICoreObject> folders);

        Siemens.Automation.Basics.Browsing.IBrowsable[] GetVirtualFolders(Siemens.Automation.Basics.Browsing.IBrowsable parent, string relationName);
    }
}
