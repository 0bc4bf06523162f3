// Stands in for the host framework's folder service (the DLC Siemens.Automation.DomainServices.FolderService): finds below
// an object the folder that objects of a type go into, and makes it where asked. The folder is a child folder (relation
// Folders) whose subtype names the kind of its elements: blocks of any kind (types whose model class ends in BlockData,
// online or not) go into the "ProgramBlocksFolder", objects of another type X...Data into the folder "X...Folder" (the
// type's name without Online and Data). The start has no virtual folders. Called members only.
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.DomainModel;
using Siemens.Automation.Basics;

using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Start.Entries;

namespace Siemens.Automation.DomainServices.FolderService
{
    [DlcServiceId("Siemens.Automation.DomainServices.FolderService")]
    public sealed class FolderServiceDlc : ServiceDlc, IFolderService
    {
        public ICoreObject GetAppropriateFolder(ICoreObject parent, IObjectTypeInfo objectType, bool createIfNotExits) => Folder(parent, Subtype(objectType.Name), createIfNotExits);

        /// <summary>The child folder of the subtype, made where asked.</summary>
        static ICoreObject Folder(ICoreObject parent, string subtype, bool createIfNotExits)
        {
            ICoreObject folder = parent.GetLinkedObjects(FolderParentData.Folders).Cast<ICoreObject>()
                .FirstOrDefault(f => ((ICoreAttributes)f.GetAttributeSet(typeof(ICoreAttributes))).Subtype == subtype);
            if (folder == null && createIfNotExits)
            {
                folder = parent.Context.CreateObject(FolderData.TypeId, parent, new CreateParams { ChildRelationId = FolderParentData.Folders });
                var attributes = (ICoreAttributes)folder.GetAttributeSet(typeof(ICoreAttributes));
                attributes.Name = subtype;
                attributes.Subtype = subtype;
            }
            return folder;
        }

        public IBrowsable[] GetVirtualFolders(IBrowsable parent, string relationName) => new IBrowsable[0];

        /// <summary>The subtype of the folder that objects of the type go into.</summary>
        static string Subtype(string typeName)
        {
            string name = typeName.StartsWith("Online", StringComparison.Ordinal) ? typeName.Substring("Online".Length) : typeName;
            return name.EndsWith("BlockData", StringComparison.Ordinal) ? "ProgramBlocksFolder" : (name.EndsWith("Data", StringComparison.Ordinal) ? name.Substring(0, name.Length - 4) : name) + "Folder";
        }

        public ICoreObject GetAppropriateFolder(ICoreObject parent, string typeName, bool create, bool checkAccess) => throw new NotSupportedException();

        /// <summary>As for the type's info, the type given by its full name.</summary>
        public ICoreObject GetAppropriateFolder(ICoreObject parent, string typeName, bool create) => Folder(parent, Subtype(typeName.Substring(typeName.LastIndexOf('.') + 1)), create);

        public ICoreObject FindAppropriateFolder(ICoreObject scope, string typeName) => throw new NotSupportedException();

        /// <summary>The folder's child folder whose subtype is the identifier (e.g. the program blocks' SystemBlocksFolder), made where it has none.</summary>
        public ICoreObject GetAppropriateSubFolder(ICoreObject folder, string identifier) => Folder(folder, identifier, true);

        public ICoreObject CreateFolder(ICoreObject parent) => throw new NotSupportedException();

        public ICoreObject CreateFolderByTypeName(ICoreObject parent, string folderTypeName) => throw new NotSupportedException();

        public bool IsInsertable(IBrowsable target, ICoreObject objectToInsert) => throw new NotSupportedException();

        public bool IsDefinedInMeta(string folderTypeName) => throw new NotSupportedException();

        public bool CanCreateFolder(ICoreObject parent) => throw new NotSupportedException();

        public bool CanCreateFolder(ICoreObject parent, IObjectTypeInfo folderType) => throw new NotSupportedException();

        public IFolderServiceMeta FolderServiceMeta => throw new NotSupportedException();

        public void DeleteFolders(IEnumerable<ICoreObject> folders) => throw new NotSupportedException();
    }
}
