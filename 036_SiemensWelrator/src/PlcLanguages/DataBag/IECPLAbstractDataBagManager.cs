using System;
using System.Linq;
using Siemens.Welrator.PlcLanguages.DataModelExtension;
using Siemens.Welrator.PlcLanguages.PLInterface;


namespace Siemens.Welrator.PlcLanguages.DataBag
{
    /// <summary>
    /// Base class for data bag handling and controlling the data bag plug-in.
    /// </summary>
    /// <typeparam name="T_ServiceProvider">Type of the service provider.</typeparam>
    /// <typeparam name="T_DataBag">Type of the data bag.</typeparam>
    /// <typeparam name="T_DataBagHost">Type of the data bag host.</typeparam>
    public abstract class IECPLAbstractDataBagManager<T_ServiceProvider, T_DataBag, T_DataBagHost>
        where T_ServiceProvider : ILanguageServiceProvider
        where T_DataBag : IExtensionDataBag
        where T_DataBagHost : IDataBags<T_DataBag>
    {
        // The member variables 
        private IECPLDataBagPlugin m_DataBagPlugin = null;
        /// <summary>
        /// When set, the cached plug-in is treated as stale and is reacquired on next use.
        /// </summary>
        private bool m_ForceNewPluginInstance = false;
        private T_ServiceProvider m_DataBagContainer;
        /// <summary>
        /// This Guid is static, so it is shared across all closed generic types; every construction
        /// overwrites it with the latest guid.
        /// </summary>
        private static Guid m_IecplDataBagGuid;
        private string m_Client;
        private string m_ClientPackage;
        private IDataBagsContainerHost m_DataBagHost = null;


        /// <summary>
        /// This event informs the client that the data bag has been changed.
        /// </summary>
        public event EventHandler DataBagChanged;

        /// <summary>
        /// Gets the data bag host.
        /// </summary>
        public IDataBagsContainerHost DataBagHost
        {
            get
            {
                return m_DataBagHost;
            }
        }

        /// <summary>
        /// Standard constructor for the abstract IECPL data bag manager.
        /// </summary>
        /// <param name="dataBagContainer">The corresponding service provider (e.g. a ICodeBlock).</param>
        /// <param name="client">The data bag client (e.g. "CodeBlockEditor").</param>
        /// <param name="clientPackage">The data bag package (e.g. "CodeBlock").</param>
        /// <param name="guid">The data bag guid (e.g. "C51D275E-2775-497D-92D5-EB23B86C5B5C").</param>
        protected IECPLAbstractDataBagManager(T_ServiceProvider dataBagContainer, string client, string clientPackage, string guid)
        {
            m_DataBagContainer = dataBagContainer;
            m_Client = client;
            m_ClientPackage = clientPackage;
            // A malformed guid string throws FormatException here.
            m_IecplDataBagGuid = new Guid(guid);
        }

        /// <summary>
        /// Gets a value for a specific attribute id. If attribute does not exist, null is returned.
        /// </summary>
        /// <param name="attributeID">Attribute id.</param>
        /// <returns>Value of the attribute or null.</returns>
        public string GetAttributeFromDataBag(string attributeID)
        {
            if (attributeID == null)
            {
                return null;
            }

            // Reading never creates a data bag; a missing bag yields null.
            IECPLDataBagPlugin plugin = GetDataBagPlugIn(false);
            if (plugin == null)
            {
                return null;
            }

            return plugin.GetAttributeValue(attributeID);
        }

        /// <summary>
        /// Sets a key-value pair for a specific attribute id, the old attribute value of the id gets overwritten.
        /// </summary>
        /// <param name="attributeID">Attribute id.</param>
        /// <param name="attributeValue">Value of the attribute.</param>
        public virtual void SetAttributeToDataBag(string attributeID, string attributeValue)
        {
            if (attributeID == null || attributeValue == null)
            {
                return;
            }

            // Writing creates the data bag on demand.
            IECPLDataBagPlugin plugin = GetDataBagPlugIn(true);
            if (plugin == null)
            {
                return;
            }

            plugin.SetAttributeValue(attributeID, attributeValue);
        }

        /// <summary>
        /// Removes a specific attribute from data bag. If attribute does not exist, nothing is removed.
        /// </summary>
        /// <param name="attributeID">Attribute id.</param>
        public virtual void RemoveAttributeFromDataBag(string attributeID)
        {
            if (attributeID == null)
            {
                return;
            }

            IECPLDataBagPlugin plugin = GetDataBagPlugIn(false);
            if (plugin == null)
            {
                return;
            }

            plugin.RemoveAttribute(attributeID);
        }

        /// <summary>
        /// Opens the data base and additionally adds an event handler to the data base for controlling if the data base was removed during undo operations.
        /// </summary>
        public virtual void Open()
        {
            // Open is idempotent; a second call keeps the existing host and handler.
            if (m_DataBagHost != null)
            {
                return;
            }

            // Until Open succeeds, the host is null, so every get and create returns null and
            // attribute calls do nothing.
            m_DataBagHost = GetDataBagHost();
            if (m_DataBagHost != null)
            {
                m_DataBagHost.DataBagsCollectionModified += OnDataBagsCountChanged;
            }
        }

        /// <summary>
        /// Closes plugIn and removes the edit handler for data bag changes.
        /// </summary>
        public virtual void Close()
        {
            // The plug-in is closed before the host is released so that its handler is detached
            // while both still exist.
            CloseDataPlugin();

            if (m_DataBagHost != null)
            {
                m_DataBagHost.DataBagsCollectionModified -= OnDataBagsCountChanged;
                m_DataBagHost = null;
            }
        }

        /// <summary>
        /// Gets the DataBagPlugIn if it already exists or tries to create a new data bag if it does not exist and if the flag createDatabagIfNotExists was set.
        /// </summary>
        /// <param name="createDatabagIfNotExists">Flag for creating a new data bag, if it does not exist already. Standard value is true.</param>
        /// <returns>the data bag plug-in.</returns>
        private IECPLDataBagPlugin GetDataBagPlugIn(bool createDatabagIfNotExists = true)
        {
            // Returns existing plugIn
            if (m_DataBagPlugin != null && !m_ForceNewPluginInstance)
            {
                // The cached plug-in is reused until a deletion or undo sets the force flag.
                return m_DataBagPlugin;
            }

            // Look for dataBag instance. If not existent and desired: create one
            IExtensionDataBag dataBag = null;
            dataBag = GetDataBag();
            if (dataBag == null && createDatabagIfNotExists)
            {
                // Creation happens only when asked for; reads and removals pass false.
                dataBag = CreateDataBag();
            }
            if (dataBag == null)
            {
                return null;
            }

            // Close existing plugIn
            CloseDataPlugin();

            // Get plugin and add handler for changes of data bag
            m_DataBagPlugin = dataBag.PluginInstance as IECPLDataBagPlugin;
            // The force flag is cleared even when the new bag has no suitable plug-in, in which
            // case null is returned and the next call retries.
            m_ForceNewPluginInstance = false;
            if (m_DataBagPlugin == null)
            {
                return null;
            }

            m_DataBagPlugin.EventDataBagChanged += OnDataBagChanged;

            return m_DataBagPlugin;
        }

        /// <summary>
        /// Returns the data bag host container.
        /// </summary>
        /// <returns>The data bag host container.</returns>
        protected virtual IDataBagsContainerHost GetDataBagHost()
        {
            // The cast throws if the T_DataBagHost service is not an IDataBagsContainerHost or if
            // the provider is not an IServiceProvider.
            return ((IDataBagsContainerHost)((System.IServiceProvider)m_DataBagContainer).GetService(typeof(T_DataBagHost)));
        }

        /// <summary>
        /// Returns the data bag with iecplDataBagGuid.
        /// </summary>
        /// <returns>The data bag.</returns>
        protected virtual IExtensionDataBag GetDataBag()
        {
            if (m_DataBagHost == null)
            {
                return null;
            }

            // If several bags share the guid, the first one is used.
            return m_DataBagHost.DataBags.Where(a => a.PluginId == m_IecplDataBagGuid).FirstOrDefault();
        }

        /// <summary>
        /// Creates a new Data bag.
        /// </summary>
        /// <returns>The new created data bag. If creation has failed, returns null.</returns>
        protected virtual IExtensionDataBag CreateDataBag()
        {
            if (m_DataBagHost == null)
            {
                return null;
            }

            return m_DataBagHost.CreateDataBag(m_IecplDataBagGuid, m_Client, m_ClientPackage, DataBagBehavior.None);
        }

        /// <summary>
        /// Closes opened data plug-in.
        /// </summary>
        private void CloseDataPlugin()
        {
            if (m_DataBagPlugin != null)
            {
                m_DataBagPlugin.EventDataBagChanged -= OnDataBagChanged;
                m_DataBagPlugin = null;
            }
        }

        /// <summary>
        /// Notifies the client by forwarding the DataBagChanged event. Also, if the data bag has been removed, the opened data plug-in will be closed.
        /// </summary>
        /// <param name="sender">sender of the event.</param>
        /// <param name="e">EventArgs of the event.</param>
        public virtual void OnDataBagChanged(object sender, IECPLDataBagPlugin.DataBagChangedEventArgs e)
        {
            // Inform client that data bag has been changed
            if (DataBagChanged != null)
            {
                DataBagChanged(this, EventArgs.Empty);
            }

            // If the data bag has been deleted, no instance is returned but rather null
            if (e.Action == IECPLDataBagPlugin.ChangeAction.Deleted)
            {
                // The plug-in is not closed here; the next GetDataBagPlugIn call replaces it.
                m_ForceNewPluginInstance = true;
            }
        }

        /// <summary>
        /// Notifies the client by forwarding the DataBagChanged event after an undo operation violated the data bag.
        /// Also, if the data bag has been removed, the opened data plug-in will be closed.
        /// </summary>
        /// <param name="sender">sender of the event.</param>
        /// <param name="e">EventArgs of the event.</param>
        public virtual void OnDataBagsCountChanged(object sender, DataBagHostCollectionModifiedEventArgs e)
        {
            // Due to an undo all modifications might have been undone. So inform the client that he has to process it.
            if (!e.FromUndo)
            {
                // Collection changes not caused by undo are ignored.
                return;
            }

            // Inform client that data bag has been changed
            if (DataBagChanged != null)
            {
                DataBagChanged(this, EventArgs.Empty);
            }

            // If the data bag has been removed, no instance is returned but rather null
            if (e.DataBagRemoved)
            {
                // A removal through undo forces the plug-in to be looked up again.
                m_ForceNewPluginInstance = true;
            }
        }
    }
}
