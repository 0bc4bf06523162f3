/*
 * Groups one OpcUaClientsPropertyContainer per dynamic certificate folder under a single property
 * name. It exposes them both as a property adapter, whose value is the adapter list, and as a
 * container indexed by each child's PropertyName. The folder set is read from the client handler
 * once in the constructor and then changed only through AddDynamicCertificateFolder and
 * DeleteDynamicCertificateFolder. Child PropertyChanged events are forwarded as ObjectChanged,
 * with the child subscriptions attached only while at least one ObjectChanged subscriber exists.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificate.DataAccess;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificateUsage;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificate.DomainLogic.BLPropertyAdapter
{
    internal class DynamicCertificatePropertyContainers : IDynamicCertificatePropertyContainers, IPropertyAdapter, System.IServiceProvider, IPropertyContainer
    {
        private readonly IConfigObject m_ConfigObject;
        /// <summary>
        /// Holds the child containers as adapters in add-on order followed by folders added later;
        /// it feeds the indexer, Properties and PropertyValue.
        /// </summary>
        private readonly List<IPropertyAdapter> m_FolderInfoPropertyAdapters = new List<IPropertyAdapter>();
        private readonly string m_PropertyName;
        private System.EventHandler m_ObjectChanged;
        /// <summary>
        /// Read once at construction and passed to every child container, including ones added
        /// later.
        /// </summary>
        private readonly IDynamicCertificateAddOns m_DynamicCertificateAddOns;

        public DynamicCertificatePropertyContainers(
            IConfigObject configObject,
            IDynamicCertificateClientHandler dynamicCertificateClientHandler,
            string propertyName)
        {
            this.m_ConfigObject = configObject;
            m_PropertyName = propertyName;
            this.m_DynamicCertificateAddOns = dynamicCertificateClientHandler.Read();
            this.AddOPcUaClientsToContainer();
        }

        private void AddOPcUaClientsToContainer()
        {
            if (m_DynamicCertificateAddOns == null)
                return;
            List<IPropertyContainer> containerList = new List<IPropertyContainer>();

            foreach (IDynamicCertificateFolder addOn in m_DynamicCertificateAddOns.DynamicCertificateAddOn)
            {
                // Each child gets the shared config object, the folder's Guid string, the whole
                // add-on set and its own folder.
                containerList.Add(new OpcUaClientsPropertyContainer(m_ConfigObject, addOn.FolderGuid.ToString(), m_DynamicCertificateAddOns, addOn));
            }

            foreach (var opcUaClientsPropertyContainer in containerList)
            {
                m_FolderInfoPropertyAdapters.Add(opcUaClientsPropertyContainer as IPropertyAdapter);
            }
        }

        object System.IServiceProvider.GetService(System.Type serviceType)
        {
            return null;
        }

        object IPropertyAdapter.PropertyValue
        {
            get
            {
                // Returns the list field itself, so callers see later additions and removals; the
                // setter ignores any value.
                return m_FolderInfoPropertyAdapters;
            }
            set
            {
            }
        }

        TypeConverter IPropertyAdapter.TypeConverter
        {
            get
            {
                return null;
            }
        }

        object IPropertyAdapter.TypeEditor
        {
            get { return null; }
        }

        bool IPropertyAdapter.ReadOnly
        {
            get { return false; }
        }

        bool IPropertyAdapter.Browsable
        {
            get { return false; }
        }

        bool IPropertyAdapter.Enable
        {
            get { return false; }
        }

        string IPropertyAdapter.PropertyName
        {
            get { return m_PropertyName; }
        }

        object IPropertyAdapter.PropertyOwner
        {
            get
            {
                return null;
            }
        }

        System.Type IPropertyAdapter.PropertyType
        {
            get
            {
                return null;
            }
        }

        void IPropertyAdapter.SetValueWithoutCommand(object value)
        {
        }

        event System.EventHandler<PropertyAdapterUpdateEventArgs> IPropertyAdapter.PropertyChanged
        {
            add
            {
            }
            remove
            {
            }
        }


        IPropertyAdapter IPropertyContainer.this[string name]
        {
            get
            {
                // Returns the first child whose PropertyName equals name exactly, or null when
                // none matches.
                return m_FolderInfoPropertyAdapters.FirstOrDefault(x => x.PropertyName == name);
            }
        }

        IList<string> IPropertyContainer.Properties
        {
            get { return GetPropertyContainerProperties(); }
        }

        event System.EventHandler IPropertyContainer.ObjectChanged
        {
            add
            {
                // The handler is hooked to the adapters only when the first subscriber arrives.
                if (m_ObjectChanged == null && value != null)
                {
                    // All current children are hooked, including ones added while nobody was
                    // subscribed, since AddDynamicCertificateFolder skips hooking in that case.
                    foreach (var propertyAdapter in m_FolderInfoPropertyAdapters)
                    {
                        propertyAdapter.PropertyChanged += FolderInfoPropertyAdapterChanged;
                    }
                }

                m_ObjectChanged += value;
            }
            remove
            {
                // Children are unhooked only when this removal takes the invocation list from
                // non-empty to empty, mirroring the first-subscriber hookup in add.
                var wasSubscribed = m_ObjectChanged != null;
                m_ObjectChanged -= value;
                if (wasSubscribed && m_ObjectChanged == null)
                {
                    foreach (var propertyAdapter in m_FolderInfoPropertyAdapters)
                    {
                        propertyAdapter.PropertyChanged -= FolderInfoPropertyAdapterChanged;
                    }
                }
            }
        }

        private void FolderInfoPropertyAdapterChanged(object sender, PropertyAdapterUpdateEventArgs e)
        {
            // Passes the child's sender and event args through unchanged; with no subscribers
            // nothing is raised.
            m_ObjectChanged?.Invoke(sender, e);
        }

        bool IDynamicCertificatePropertyContainers.AddDynamicCertificateFolder(IDynamicCertificateFolder dynamicCertificateFolder)
        {
            var opcUaClientsPropertyContainer = new OpcUaClientsPropertyContainer(m_ConfigObject, dynamicCertificateFolder.FolderGuid.ToString(), m_DynamicCertificateAddOns, dynamicCertificateFolder);
            m_FolderInfoPropertyAdapters.Add(opcUaClientsPropertyContainer);
            // Without subscribers the new child is not hooked here, and the ObjectChanged add
            // accessor hooks it when the first subscriber arrives. With subscribers it is hooked
            // and an ObjectChanged with reason All is raised with the new child as sender.
            if (m_ObjectChanged != null)
            {
                ((IPropertyAdapter)opcUaClientsPropertyContainer).PropertyChanged += FolderInfoPropertyAdapterChanged;
                m_ObjectChanged.Invoke(opcUaClientsPropertyContainer, new PropertyAdapterUpdateEventArgs(PropertyChangedReason.All, true, true));
            }
            // Every completed call returns true.
            return true;
        }

        bool IDynamicCertificatePropertyContainers.DeleteDynamicCertificateFolder(IPropertyContainer propertyContainer)
        {
            // The folder to delete is identified by the Guid in the given container's
            // DynamicConfigurationFolderGuId property, not by reference, so any container exposing
            // the same Guid selects the matching child.
            var dynamicConfigurationFolderGuidPropertyAdapter = (System.Guid)propertyContainer["DynamicConfigurationFolderGuId"].PropertyValue;
            object adapter = this.GetPropertyContainers().Find(x =>
            {
                var folderGuidValue = x["DynamicConfigurationFolderGuId"].PropertyValue;
                // Children whose value is not a Guid never match; the first child with an equal
                // Guid is chosen.
                if (folderGuidValue is System.Guid)
                {
                    var dynamicConfigurationFolderGuPropertyAdapterId = (System.Guid)folderGuidValue;
                    return dynamicConfigurationFolderGuPropertyAdapterId == dynamicConfigurationFolderGuidPropertyAdapter;
                }
                return false;
            }) as IPropertyAdapter;
            // When no child matches, nothing is removed and false is returned.
            if (adapter == null) return false;

            var result = this.m_FolderInfoPropertyAdapters.Remove((IPropertyAdapter)adapter);
            // The change event is raised only when the removal succeeded and someone is
            // subscribed; its sender is the passed container cast to IBrowsable, which is null
            // when that container does not implement it.
            if (result && m_ObjectChanged != null)
            {
                ((IPropertyAdapter)adapter).PropertyChanged -= FolderInfoPropertyAdapterChanged;
                m_ObjectChanged.Invoke(propertyContainer as IBrowsable, new PropertyAdapterUpdateEventArgs(PropertyChangedReason.All, true, true));
            }
            return result;
        }

        private List<IPropertyContainer> GetPropertyContainers()
        {
            // Views every child as an IPropertyContainer so its folder Guid property can be read
            // by name.
            return m_FolderInfoPropertyAdapters.Cast<IPropertyContainer>().ToList();
        }

        private List<string> GetPropertyContainerProperties()
        {
            // Property names in list order, recomputed on each Properties read.
            return m_FolderInfoPropertyAdapters.Select(x => x.PropertyName).ToList();
        }
    }
}
