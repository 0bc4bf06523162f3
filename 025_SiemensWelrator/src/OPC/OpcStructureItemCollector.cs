/*
 * Walks the browsable tree below the root and hands every structure item it finds to the provider.
 * Only direct children of the root whose browsable type name is in the folder list are entered.
 * Below them every descendant is visited depth first, and each one that exposes an IStructureItem
 * service is wrapped and added. While the shared static OpcUAKnownNodes.m_IdentityService is null,
 * the walk tries to load it from the current item's working context, so the field is set as a side
 * effect of collecting.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.DomainServices.StructureProvider;
using Siemens.Automation.DomainServices.StructureProvider.TypeSystem;
using Siemens.Welrator.Lang.DBInterface;
using Siemens.Welrator.Lang.Attributes;
using Siemens.Welrator.Lang.DBInterface.Internal.StructureProviders.Blocks;
using Siemens.Welrator.Lang.DBInterface.Internal.CTS;
using Siemens.Welrator.Lang.Types;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Common.Toolbox;
using Siemens.Automation.DomainServices;
using OpcUa.Itf.Interfaces.Services;
using Siemens.Automation.DomainObject;
using Siemens.Automation.Archiving;

using Siemens.Automation.ObjectFrame.Meta;

namespace Siemens.Welrator.OPC
{
    /// <summary>
    /// Collect Structure item for Opc UA with given browsable folder parameter
    /// </summary>
    internal class OpcStructureItemCollector : AbstractOpcStructureItemProvider
    {
        readonly IOpcStructureItemProvider m_Provider;
        readonly IList<string> m_FolderList;

        /// <summary>
        /// Rejects a null provider, a null folder list and an empty list, since with no folder
        /// types Collect would find nothing.
        /// </summary>
        public OpcStructureItemCollector(IBrowsable root, IOpcStructureItemProvider provider, List<string> folderList) : base(root)
        {
            if (provider == null)
            {
                throw new ArgumentNullException("provider");
            }
            if (folderList == null)
            {
                throw new ArgumentNullException("folderList");
            }
            if (folderList.Count == 0)
            {
                throw new InvalidOperationException("folderList can't be empty");
            }

            m_Provider = provider;
            m_FolderList = folderList;
        }

        public override void Collect()
        {
            CollectStructureItemsUnderPLC(RootBrowsable);
        }

        /// <summary>
        /// Get children browsable.
        /// </summary>
        /// <param name="browsable">given browsable</param>
        /// <returns>browsable's children</returns>
        private IBrowsableCollection GetChildren(IBrowsable browsable)
        {
            // Follows only the Children relation and returns one level; the recursion in the
            // callers reaches deeper levels.
            return browsable.GetRelatedObjects(
                            new string[] { "Children" },
                            null,
                            null,
                            null,
                            BrowsableCollectionBehavior.Default);
        }

        /// <summary>
        /// Collects the structure items for the children's of the given browsable.
        /// </summary>
        private void CollectStructureItemsUnderPLC(IBrowsable browsable)
        {
            if (browsable == null)
            {
                throw new ArgumentNullException("browsable");
            }

            // Root children that are not listed folders are skipped together with their whole
            // subtree.
            foreach (IBrowsable child in GetChildren(browsable))
            {
                CollectStructureItemsFromSpecifiedFolders(child);
            }
        }

        /// <summary>
        /// Collects the structure items from the user defined foldertype for Opc UA
        /// </summary>
        private void CollectStructureItemsFromSpecifiedFolders(IBrowsable browsableChild)
        {
            string browsableType = browsableChild.GetBrowsableType().TypeName;
            // List<string>.Contains uses ordinal, case-sensitive string equality, so entries must
            // match the type name exactly.
            if (!m_FolderList.Contains(browsableType))
            {
                return;
            }

            // collects the structure items from the plc user folder
            CollectStructuredItems(browsableChild);
        }

        /// <summary>
        /// Collects / Creates the structure items for the given browsable.
        /// </summary>
        /// <remarks>
        /// <para>recursive.</para>
        /// </remarks>
        private void CollectStructuredItems(IBrowsable browsable)
        {
            if (browsable == null)
            {
                throw new ArgumentNullException("browsable");
            }

            foreach (IBrowsable child in GetChildren(browsable))
            {
                // Checked before each child, so a requested abort takes effect between items
                // during a long walk.
                OPCCommandTarget.AbortExportIfRequested();

                // Children that are not service providers, or that offer no IStructureItem, are
                // not added but are still recursed into below.
                var childService = child as IServiceProvider;
                if (childService != null)
                {
                    var item = childService.GetService(typeof(IStructureItem)) as IStructureItem;
                    if (item != null)
                    {
                        // Loaded at most once while the field stays set. If the provider cannot be
                        // loaded or returns no service, the field stays null and the next item
                        // retries.
                        if(OpcUAKnownNodes.m_IdentityService == null)
                        {
                            var coreObj = ((IServiceProvider)item.Root).GetService(typeof(ICoreObject)) as ICoreObject;

                            var wc = coreObj.GetWorkingContext();
                            var serviceBrowser = wc.DlcManager.Load("Siemens.Welrator.OpcUa.BusinessLogic.Services.OpcUaDataTypeIdentityServiceProvider");
                            IOpcUaDataTypeIdentityServiceProvider serviceItr = serviceBrowser as IOpcUaDataTypeIdentityServiceProvider;
                            IOpcUaDataTypeIdentityService service = serviceItr?.GetDataTypeService();
                            OpcUAKnownNodes.m_IdentityService = service;
                        }

                        // Parents are added before their descendants, and the children of a
                        // structure item are visited and added as items too.
                        m_Provider.AddStructureItem(new OpcUaStructureItemWrapper(item, null));
                    }
                }

                CollectStructuredItems(child);
            }
        }
    }
}
