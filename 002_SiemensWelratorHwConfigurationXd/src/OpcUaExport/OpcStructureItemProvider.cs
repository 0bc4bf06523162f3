/*
 * Walks the browsable tree below a root object and collects structure items. Only those direct
 * children of the root whose browsable type name appears in the folder list are searched. Below
 * each such child, every descendant that exposes an IStructureItem through IServiceProvider is
 * passed to the handler, depth-first. Collect returns that same handler after the walk.
 */
using System;
using System.Collections.Generic;

using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.DomainServices.StructureProvider;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaExport
{
    /// <summary>
    /// Provides the structure items which have related IBrowsables in a specific folder.
    /// </summary>
    internal class OpcStructureItemProvider : AbstractOpcStructureItemProvider
    {
        /// <summary>
        /// Receives each structure item found; it is supplied by the caller and returned from
        /// Collect.
        /// </summary>
        private IOpcStructureItemHandler m_Handler;
        /// <summary>
        /// Browsable type names whose subtrees are searched; it must contain at least one name.
        /// </summary>
        private List<string> m_FolderList;

        public OpcStructureItemProvider(IBrowsable root, IOpcStructureItemHandler handler, List<string> folderList) : base(root)
        {
            if (handler == null)
            {
                throw new ArgumentNullException("handler");
            }

            if (folderList == null)
            {
                throw new ArgumentNullException("folderList");
            }

            // An empty list is rejected, because it would make Collect find nothing.
            if (folderList.Count == 0)
            {
                throw new InvalidOperationException("folderList can't be empty");
            }

            this.m_Handler = handler;
            this.m_FolderList = folderList;
        }

        public override IOpcStructureItemHandler Collect()
        {
            // Items are added to the handler with each call, so calling Collect twice on the same
            // handler would add them twice.
            this.CollectStructureItemsUnderPLC(this.RootBrowsable);
            return this.m_Handler;
        }

        private IBrowsableCollection GetChildren(IBrowsable browsable)
        {
            // Child objects are obtained through the "Children" relation of the browsable.
            return browsable.GetRelatedObjects(new string[] { "Children" });
        }

        private void CollectStructureItemsUnderPLC(IBrowsable browsable)
        {
            if (browsable == null)
            {
                throw new ArgumentNullException("browsable");
            }

            foreach (IBrowsable childBrowsable in this.GetChildren(browsable))
            {
                this.CollectStructureItemsFromSpecifiedFolders(childBrowsable);
            }
        }

        private void CollectStructureItemsFromSpecifiedFolders(IBrowsable browsableChild)
        {
            string browsableTypeName = browsableChild.GetBrowsableType().TypeName;

            // Subtrees whose type name is not in the list are skipped completely.
            if (!this.m_FolderList.Contains(browsableTypeName))
            {
                return;
            }

            this.CollectStructuredItems(browsableChild);
        }

        private void CollectStructuredItems(IBrowsable browsable)
        {
            if (browsable == null)
            {
                throw new ArgumentNullException("browsable");
            }

            foreach (IBrowsable childBrowsable in this.GetChildren(browsable))
            {
                IServiceProvider serviceProvider = childBrowsable as IServiceProvider;

                if (serviceProvider != null)
                {
                    IStructureItem structureItem = serviceProvider.GetService(typeof(IStructureItem)) as IStructureItem;

                    if (structureItem != null)
                    {
                        this.m_Handler.AddStructureItem(structureItem);
                    }
                }

                // The recursion continues below items that were themselves structure items, so
                // nested items are added as well.
                this.CollectStructuredItems(childBrowsable);
            }
        }
    }
}
