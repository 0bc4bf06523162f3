/*
 * Locates and creates tags for the unit supplied by the scope object. The tag table folder for a
 * unit comes from the folder service, and the tag object type comes from that folder's meta
 * context. Both are held in caches keyed by the unit, and the type cache reads through the folder
 * cache. GetTagTables walks the folder tree recursively and returns each live tag table it finds,
 * sorted by name. CreateTag adds a root tag of the cached type to the given table.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.DomainModel;
using Siemens.Automation.DomainServices;
using Siemens.Automation.DomainServices.FolderService;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.PlcLanguages.Utilities;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.NewSymbolService.Facades
{
    internal sealed class TagServiceFacade : ITagServiceFacade
    {
        private readonly IUnitProvider m_ScopeObject;
        private readonly ITagService m_TagService;
        private readonly IFolderService m_FolderService;
        private readonly ValueCache<ICoreObject, ICoreObject> m_TagsFolder;
        private readonly ValueCache<ICoreObject, IObjectTypeInfo> m_TagType;

        public TagServiceFacade(IUnitProvider scopeObject, ITagService tagService, IFolderService folderService)
        {
            m_ScopeObject = scopeObject;
            m_TagService = tagService;
            m_FolderService = folderService;

            m_TagsFolder = new ValueCache<ICoreObject, ICoreObject>(GetTagsFolderByScopeObject, 1);
            m_TagType = new ValueCache<ICoreObject, IObjectTypeInfo>(GetTagTypeByScopeObject, 1);
        }

        public IBLTag CreateTag(ICoreObject tagTable, ITagInformation tagInformation)
        {
            // The tag type is resolved for the current unit, not for the table passed in, and the
            // tag information values are handed over as the tag's initial values.
            return m_TagService.CreateRootTag(tagTable, m_TagType.Get(m_ScopeObject.Unit), tagInformation.GetValues());
        }

        public IEnumerable<ICoreObject> GetTagTables()
        {
            return GetTagTablesByScopeObject(m_ScopeObject.Unit);
        }

        private IEnumerable<ICoreObject> GetTagTablesByScopeObject(ICoreObject scopeObject)
        {
            var tagsFolder = m_TagsFolder.Get(scopeObject);
            return GetTagTables(tagsFolder);
        }

        private ICoreObject GetTagsFolderByScopeObject(ICoreObject scopeObject)
        {

            // Asks the folder service for the folder of the scope object that holds tag table
            // data.
            return m_FolderService.GetAppropriateFolder(scopeObject, "Siemens.Automation.DomainModel.EAMTZTagTableData", false, false);

        }

        private IObjectTypeInfo GetTagTypeByScopeObject(ICoreObject scopeObject)
        {
            // Reuses the cached tags folder and resolves the tag data object type from the meta
            // data of that folder's context.
            return m_TagsFolder.Get(scopeObject).Context.Meta.GetObjectType("Siemens.Automation.DomainModel.EAMTZTagData");
        }

        private static IEnumerable<ICoreObject> GetTagTables(ICoreObject tagsFolder)
        {
            var tagTables = new List<ICoreObject>();
            AddChildTagTables(tagsFolder, tagTables);
            // Sorting ignores case under the current culture, so "alpha" comes before "Beta",
            // whereas an ordinal comparison would put "Beta" first.
            tagTables.Sort((x, y) => string.Compare(x.GetName(), y.GetName(), StringComparison.CurrentCultureIgnoreCase));
            return tagTables;
        }

        private static void AddChildTagTables(ICoreObject coreFolder, ICollection<ICoreObject> tagTables)
        {
            // A null folder, such as when no tags folder exists, leaves the list empty instead of
            // throwing.
            if (coreFolder == null)
            {
                return;
            }

            // The child collection is disposed by the using block once the walk of this level
            // ends.
            using(ICoreObjectCollection childObjects = (ICoreObjectCollection)coreFolder.GetLinkedObjects(CoreObject.Children, GetLinkedObjectsFlags.StandardBehavior))
            {
                // Null children, children that are being or have been deleted, and children with
                // IsTRef set are skipped.
                foreach (ICoreObject coreChild in childObjects.Cast<ICoreObject>()
                                                              .Where(coreChild => coreChild != null
                                                                                  && !coreChild.IsDeleting
                                                                                  && !coreChild.IsDeleted
                                                                                  && !coreChild.IsTRef))
                {

                    // A tag table is added only if it exposes an ICoreAttributes set, subfolders
                    // are searched recursively, and other children are ignored.
                    if (coreChild.IsTypeOf(TagTableData.FullName))
                    {
                        ICoreAttributes attributes = coreChild.GetAttributeSet(typeof(ICoreAttributes)) as ICoreAttributes;
                        if(attributes != null) tagTables.Add(coreChild);
                    }
                    else if (coreChild.IsTypeOf(FolderData.FullName))
                    {
                        AddChildTagTables(coreChild, tagTables);
                    }
                }

            }
        }
    }
}
