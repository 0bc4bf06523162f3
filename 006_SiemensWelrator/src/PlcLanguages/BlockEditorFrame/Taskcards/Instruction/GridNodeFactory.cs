/*
 * Maps library tree nodes to grid node types and hands the grid its root collection. GetRootItems
 * accepts only a GridContext as the context and builds a GridRootCollection from its view and
 * version service. The collections use the static Create to turn each child library node into the
 * matching grid node.
 */
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.DomainServices;
using Siemens.Welrator.PlcLanguages.LibraryService.Tree;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Instruction
{
    internal class GridNodeFactory : IDomainGridObjectFactory
    {        
        public static GridNodeBase Create(GridNodeBase parent, ILibNode node, VersionService versionService)
        {
            switch (node.Type)
            {
                case LibNodeType.Section:
                    // Sections are created without a parent; the given parent is not passed on to
                    // them.
                    return new GridSectionNode((ILibSectionNode)node, versionService);
                case LibNodeType.Folder:
                    return new GridFolderNode(parent, (ILibStructureNode)node, versionService);
                case LibNodeType.Library:
                    return new GridLibraryNode(parent, (ILibLibraryNode)node, versionService);
                case LibNodeType.Category:
                    return new GridCategoryNode(parent, (ILibStructureNode)node, versionService);
                case LibNodeType.Element:
                    return new GridElementNode(parent, (ILibElementNode)node, versionService);
            }

            // Any node type not listed above yields null.
            return null;
        }
                
        public void Initialize(string policy)
        {
            // policy is ignored
        }

        public IDomainGridObjectCollection GetRootItems(object context, string policy, IDomainGridObjectCollectionContext domainGridContext)
        {
            var gridContext = context as GridContext;

            // A missing context, or one of another type, gives no root items rather than an
            // exception.
            if (gridContext == null)
            {
                return null;
            }

            return new GridRootCollection(gridContext.View, gridContext.VersionService);
        }

        public IDomainGridObject Lookup(object context, object id)
        {
            // Lookup, responsibility checks and sort conditions are not supported by this factory.
            throw new System.NotSupportedException();
        }

        public bool IsResponsibleForItem(IDomainGridObject item)
        {
            throw new System.NotSupportedException();
        }

        public object CreateSortCondition(SortOrder[] sortOrders, object context, string policy)
        {
            throw new System.NotSupportedException();
        }
    }
}
