/*
 * Extends a property container with the properties of the structure item attached to the storage
 * manager's declaration. The list of property names is taken whole from that structure item's
 * property container. The indexer forwards only names carrying the IStructureItem property prefix
 * and returns null for any other name. The underlying container is fetched on first use and
 * cached, and the ObjectChanged event discards subscriptions, so it never notifies anyone.
 */
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.DomainServices.StructureProvider;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using System;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.BlockInterface.MemberStructureData
{
    internal sealed class BlockInterfacePropertyContainerExtender : IPropertyContainerExtender
    {
        private IPropertyContainer m_StructureProviderPropertyContainer;
        private readonly StorageManager m_StorageManager;

        private IPropertyContainer StructureProviderPropertyContainer
        {
            get
            {
                // The lookup runs on first access rather than in the constructor, so the
                // declaration only has to provide the structure item by the time properties are
                // first requested.
                if (m_StructureProviderPropertyContainer == null)
                {
                    var structureItem = m_StorageManager.Declaration.GetService<IStructureItem>();
                    m_StructureProviderPropertyContainer = structureItem.GetService<IPropertyContainer>();
                }

                return m_StructureProviderPropertyContainer;
            }
        }

        public BlockInterfacePropertyContainerExtender(StorageManager storageManager)
        {
            m_StorageManager = storageManager;

        }

        event EventHandler IPropertyContainerExtender.ObjectChanged { add { } remove { } }

        IList<string> IPropertyContainerExtender.Properties => StructureProviderPropertyContainer.Properties;

        IPropertyAdapter IPropertyContainerExtender.this[string name]
        {
            get
            {
                if (name == null)
                {
                    throw new ArgumentNullException(nameof(name));
                }
                // Names without the prefix yield null instead of throwing, so callers must read
                // null as "not provided by this extender".
                IPropertyAdapter result = null;

                //add StructureProvider properties
                if (name.StartsWith("Siemens.Automation.DomainServices.StructureProvider.IStructureItem."))
                {
                    result = StructureProviderPropertyContainer[name];
                }

                return result;
            }
        }

    }
}
