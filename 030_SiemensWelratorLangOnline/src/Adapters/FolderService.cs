/*
 * Adapts the domain folder service to one controller target. A folder is located by asking the
 * real service for the folder appropriate to an object type, which is resolved from meta info by
 * type name; the call either only finds the folder or also creates it when missing. A folder's
 * children are read through the "Children" relation of its browsable and copied into lists.
 * Deletion gathers the live core objects and removes them in one call on a context.
 * EnsureEmptyProgramBlockFolder chains these steps: it creates the folder, lists its contents,
 * then deletes them.
 */
#nullable enable
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Online.DomainModel;
using Siemens.Welrator.Lang.Online.RequiredServices;

namespace Siemens.Welrator.Lang.Online.Adapters;

/// <summary>
/// FolderService adapter 
/// </summary>
internal class FolderService : IFolderService
{
    private readonly Siemens.Automation.DomainServices.FolderService.IFolderService m_realFolderService;
    private readonly IMetaInfo m_metaInfo;
    private readonly ICoreObject m_controllerTarget;

    public FolderService(Siemens.Automation.DomainServices.FolderService.IFolderService realFolderService, IMetaInfo metaInfo, ISwControllerTarget controllerTarget)
    {
        if (realFolderService == null)
        {
            throw new ArgumentNullException(nameof(realFolderService));
        }

        if (metaInfo == null)
        {
            throw new ArgumentNullException(nameof(metaInfo));
        }
        if (controllerTarget == null)
        {
            throw new ArgumentNullException(nameof(controllerTarget));
        }

        m_realFolderService = realFolderService;
        m_metaInfo = metaInfo;
        m_controllerTarget = controllerTarget.ToCoreObject();
    }

    public IBrowsable[] GetVirtualFolders(IBrowsable parent, string relationName)
    {
        return m_realFolderService.GetVirtualFolders(parent, relationName);
    }


    public IReadOnlyCollection<IBrowsable> GetChildrenOfProgramBlockFolder()
    {
        // Passing false only locates the folder, so a missing folder gives an empty result instead
        // of being created.
        ICoreObject? programBlocksFolder = GetProgramBlockFolder(false);
        return GetChildrenOf(programBlocksFolder);
    }

    public IReadOnlyCollection<IBrowsable> GetChildrenOfControllerTagsFolder()
    {
        ICoreObject? controllerTagsFolder = GetControllerTagsFolder(false);
        return GetChildrenOf(controllerTagsFolder);
    }

    public IReadOnlyCollection<IBrowsable> GetChildrenOf(IBrowsable parentElement, Func<IBrowsable, bool> matchCriteria)
    {
        IBrowsableCollection? browsables = GetChildrenOf(parentElement);
        if (browsables == null)
        {
            // A null relation result yields an empty array. Otherwise the result keeps, in browse
            // order, the children the predicate accepts.
            return Array.Empty<IBrowsable>();
        }
        var matchingBrowsables = new List<IBrowsable>(browsables.Count);
        
        foreach (IBrowsable browsable in browsables)
        {
            if (matchCriteria(browsable))
            {
                matchingBrowsables.Add(browsable);
            }
        }

        return matchingBrowsables;
    }

    public void Delete(IReadOnlyCollection<IBrowsable> browsables)
    {
        var coreObjects = new List<ICoreObject>();
        foreach (IBrowsable browsable in browsables)
        {
            // Entries that are not core objects, or that are already being deleted or are deleted,
            // are skipped.
            if (browsable is ICoreObject coreObject && coreObject.IsDeleting == false && coreObject.IsDeleted == false)
            {
                coreObjects.Add(coreObject);
            }
        }

        if (coreObjects.Count > 0)
        {
            // All collected objects are deleted in one call on the first object's context, so the
            // batch is expected to share one context. When nothing was collected, no delete is
            // issued.
            coreObjects[0].Context.DeleteObjects(coreObjects.ToArray());
        }
    }


    public void EnsureEmptyProgramBlockFolder()
    {
        // The folder is created first, so the following lookup, which does not create, finds it.
        // Its current children are then deleted.
        GetProgramBlockFolder(true);
        IReadOnlyCollection<IBrowsable> children = GetChildrenOfProgramBlockFolder();
        Delete(children);
    }

    public void EnsureAppropriateFolderExists(string folderType)
    {
        IObjectTypeInfo? objectType = m_metaInfo.GetObjectType(folderType);
        // The returned folder is discarded; the call is made only so that the folder is created
        // when missing.
        m_realFolderService.GetAppropriateFolder(m_controllerTarget, objectType, true);
    }

    private ICoreObject? GetProgramBlockFolder(bool createIfNotExisting)
    {
        // The program blocks folder is the one appropriate for online code blocks, found through
        // that data type's full name.
        IObjectTypeInfo? objectType = m_metaInfo.GetObjectType(typeof(OnlineCodeBlockData).FullName);
        var programBlocksFolder = m_realFolderService.GetAppropriateFolder(m_controllerTarget, objectType, createIfNotExisting);
        return programBlocksFolder;
    }

    private ICoreObject? GetControllerTagsFolder(bool createIfNotExisting)
    {
        IObjectTypeInfo? objectType = m_metaInfo.GetObjectType(typeof(OnlineEAMTZTagTableData).FullName);
        var controllerTagsFolder = m_realFolderService.GetAppropriateFolder(m_controllerTarget, objectType, createIfNotExisting);
        return controllerTagsFolder;
    }

    private IReadOnlyCollection<IBrowsable> GetChildrenOf(ICoreObject? folderCoreObject)
    {
        if (folderCoreObject == null)
        {
            return Array.Empty<IBrowsable>();
        }

        // A folder core object that is not browsable is treated as having no children.
        IBrowsable? browsable = folderCoreObject as IBrowsable;
        if(browsable == null)
        {
            return Array.Empty<IBrowsable>();
        }
        IBrowsableCollection? children = GetChildrenOf(browsable);
        return ConvertToReadOnlyCollection(children);
    }

    private IBrowsableCollection? GetChildrenOf(IBrowsable parentElement)
    {
        return parentElement.GetRelatedObjects(new[] { "Children" });
    }

    private IReadOnlyCollection<IBrowsable> ConvertToReadOnlyCollection(IBrowsableCollection? collection)
    {
        if (collection == null)
        {
            return Array.Empty<IBrowsable>();
        }

        var browsables = new List<IBrowsable>(collection.Count);
        foreach (IBrowsable? browsable in collection)
        {
            browsables.Add(browsable);
        }

        return browsables;
    }
}
