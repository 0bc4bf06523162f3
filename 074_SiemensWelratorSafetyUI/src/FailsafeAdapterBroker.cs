using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices.ClipboardService;
using Siemens.Automation.DomainModel;
using Siemens.Automation.DomainServices.OnlineTreeService;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Internal;

namespace Siemens.Welrator.Safety.UI
{
    /// <summary>
    /// Broker to create and manage PropertyAdapter used by the failsafe listview.
    /// </summary>
    internal class FailsafeAdapterBroker : IBusinessLogicObject, IServiceProvider, IClipboardSource, IPropertyContainerExtender, IDisposable, IPropertyContainerForwarder, ISummaryState
    {
        #region Fields
        /// <summary>
        /// Holding the reference of the current core object.
        /// </summary>
        private ICoreObject m_FailsafeInfoObject;
        /// <summary>
        /// Contains created property adapters for this instance.
        /// </summary>
        private readonly Dictionary<string, IPropertyAdapter> m_AdapterDictionary;
        /// <summary>
        /// Holds the reference to the <see cref="IPnvPropertyAdapterFactory"/> instance.
        /// </summary>
        private readonly IPnvPropertyAdapterFactory m_PnvPropertyAdapterFactory;
        /// <summary>
        /// Factory used for creating failsafe objects.
        /// </summary>
        private readonly IFailsafeCoreObjectFactory m_FailsafeObjectFactory;

        #endregion

        #region IBusinessLogicObject Members

        /// <summary>
        /// The setter replaces the object later used for the ExtraIcon and StatusIcon adapters;
        /// adapters already cached keep the old one.
        /// </summary>
        ICoreObject IBusinessLogicObject.CoreObject
        {
            get { return m_FailsafeInfoObject; }
            set { m_FailsafeInfoObject = value; }
        }

        /// <summary>
        /// Copy, cut and drag are all refused for these entries.
        /// </summary>
        bool IClipboardSource.CanCopy
        {
            get { return false; }
        }

        bool IClipboardSource.CanCut
        {
            get { return false; }
        }

        DragDropEffects IClipboardSource.DoBeginDrag(IFormatterCache formatterCache)
        {
            return DragDropEffects.None;
        }

        void IClipboardSource.ProvideCopyData(IFormatterCache formatterCache, bool byRef)
        { }

        void IClipboardSource.ProvideCutData(IFormatterCache formatterCache, bool byRef)
        { }
        #endregion

        #region IPropertyContainer Members

        ///<summary>
        /// Fires when an object has changed ( calls by setting object property ).
        /// </summary>
        private event EventHandler m_ObjectChanged;

        public event EventHandler ObjectChanged
        {
            add { m_ObjectChanged += value; }
            remove { m_ObjectChanged -= value; }
        }

        public IList<string> Properties
        {
            get
            {
                // A new list on each call, so callers can change it freely. StatusIcon is left out
                // but can still be requested through the indexer.
                return new List<string>{"ExtraIcon",
                                        "Icon",
                                        "Siemens.Automation.ObjectFrame.ICoreAttributes.Name"};
            }
        }

        /// <summary>
        /// Returns the Adapter for a property by its name.
        /// If the Adapter does not exist it will be created.
        /// </summary>
        /// <param name="name">The name of a property</param>
        /// <returns>The Adapter for property by its name.</returns>
        public IPropertyAdapter this[string name]
        {
            get
            {
                IPropertyAdapter adapter;
                // Adapters are created once per name and cached; later calls return the same
                // instance.
                if (!m_AdapterDictionary.TryGetValue(name, out adapter))
                {
                    // May return null for StatusIcon, and then nothing is cached, so the next call
                    // tries again.
                    adapter = CreatePropertyAdapter(name);
                }
                return adapter;
            }
        }

        #endregion
        #region IPropertyContainerForwarder Members
        event EventHandler IPropertyContainerForwarder.ObjectChanged
        {
            add { }
            remove { }
        }

        IList<string> IPropertyContainerForwarder.Properties
        {
            // The forwarder interface is handed out by GetService but these members throw, so
            // callers must not use them.
            get { throw new NotImplementedException("Properties"); }
        }

        IPropertyAdapter IPropertyContainerForwarder.this[string name]
        {
            get { throw new NotImplementedException("IPropertyAdapter"); }
        }

        #endregion
        #region IServiceProvider Members
        /// <summary>
        /// Gets an object that provides the service specified by a type.
        /// </summary>
        /// <param name="serviceType">The service requested.</param>
        /// <returns>
        /// An object that provides services of the specified type, or null if there is no implementation of the specified service
        /// </returns>
        object IServiceProvider.GetService(Type serviceType)
        {
            if (serviceType == typeof(IPropertyContainerExtender))
            {
                return this;
            }
            if (serviceType == typeof(IClipboardSource))
            {
                return this;
            }
            if (serviceType == typeof(IPropertyContainerForwarder))
            {
                return this;
            }
            if (serviceType == typeof(ISummaryState))
            {
                return this;
            }

            return null;
        }
        #endregion

        #region IDisposable Members
        void IDisposable.Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="FailsafeAdapterBroker"/> class using the specified failsafe object.
        /// </summary>
        /// <param name="failsafeInfo">The failsafe FCpu.</param>
        /// <param name="pnvPropertyAdapterFactory">Factory for the property adapters.</param>
        /// <param name="failsafeObjectFactory">Factory for creation of online failsafe FObjects.</param>
        public FailsafeAdapterBroker(ICoreObject failsafeInfo,
                                    IPnvPropertyAdapterFactory pnvPropertyAdapterFactory,
                                    IFailsafeCoreObjectFactory failsafeObjectFactory)
        {
            // All three dependencies are required; null fails at construction instead of at first
            // adapter use.
            m_FailsafeInfoObject = failsafeInfo ?? throw new ArgumentNullException(nameof(failsafeInfo));
            m_PnvPropertyAdapterFactory = pnvPropertyAdapterFactory ?? throw new ArgumentNullException(nameof(pnvPropertyAdapterFactory));
            m_FailsafeObjectFactory = failsafeObjectFactory ?? throw new ArgumentNullException(nameof(failsafeObjectFactory));

            m_AdapterDictionary = new Dictionary<string, IPropertyAdapter>();
        }

        /// <summary>
        /// Creates PropertyAdapter by the specified property name and stores it in the collection.
        /// </summary>
        /// <param name="name">Name of the property.</param>
        /// <returns>The new PropertyAdapter.</returns>
        private IPropertyAdapter CreatePropertyAdapter(string name)
        {
            switch (name)
            {
                case "Siemens.Automation.ObjectFrame.ICoreAttributes.Name":
                    {
                        var pnvSafetyStatusIconAdapter = m_PnvPropertyAdapterFactory.CreatePnvSafetyNamePropertyAdapter();
                        pnvSafetyStatusIconAdapter.PropertyChanged += PropertyAdapterChanged;
                        m_AdapterDictionary.Add(name, pnvSafetyStatusIconAdapter);
                        return pnvSafetyStatusIconAdapter;
                    }

                case "ExtraIcon":
                    {
                        var propertyAdapter = m_PnvPropertyAdapterFactory.CreatePnvSafetyExtraIconPropertyAdapter(m_FailsafeInfoObject);
                        propertyAdapter.PropertyChanged += PropertyAdapterChanged;
                        m_AdapterDictionary.Add(name, propertyAdapter);
                        return propertyAdapter;
                    }
                case "Icon":
                    {
                        var propertyAdapter = m_PnvPropertyAdapterFactory.CreatePnvSafetyIconPropertyAdapter();
                        propertyAdapter.PropertyChanged += PropertyAdapterChanged;
                        m_AdapterDictionary.Add(name, propertyAdapter);
                        return propertyAdapter;
                    }

                case "StatusIcon":
                    {
                        var propertyAdapter = CreateAndRegisterPnvSafetyStatusIconPropertyAdapter();
                        if (propertyAdapter is null)
                        {
                            return null;
                        }

                        propertyAdapter.PropertyChanged += PropertyAdapterChanged;
                        m_AdapterDictionary.Add(name, propertyAdapter);
                        return propertyAdapter;
                    }
            }

            // Unknown names throw instead of returning null, so the list of property names must
            // match these cases.
            throw new InvalidOperationException("The property name " + name + " is not supported.");
        }

        /// <summary>
        /// Creates and registers a new <see cref="SafetyStatusIconAdapter"/> for online state notification when adapter is successfully created.
        /// </summary>
        /// <returns>Newly created adapter or Null if adapter was not created due to any reason.</returns>
        private IPropertyAdapter CreateAndRegisterPnvSafetyStatusIconPropertyAdapter()
        {
            IPropertyAdapter pnvPropertyAdapter = null;

            if (m_FailsafeObjectFactory.TryCreate(m_FailsafeInfoObject.GetTarget(), out IFCpu fCpu))
            {
                pnvPropertyAdapter = m_PnvPropertyAdapterFactory.CreatePnvSafetyStatusIconPropertyAdapter(fCpu);
                // The cast assumes the factory returns a SafetyStatusIconAdapter; it is
                // unregistered under the same key on dispose.
                m_PnvPropertyAdapterFactory.OnlineStateChangedProvider.RegisterForOnlineStateChanged((SafetyStatusIconAdapter)pnvPropertyAdapter);
            }

            return pnvPropertyAdapter;
        }

        private void PropertyAdapterChanged(object sender, PropertyAdapterUpdateEventArgs e)
        {
            m_ObjectChanged?.Invoke(sender, e);
            // Any adapter change is also reported as a summary state change, since the summary
            // depends on the status icon.
            SummaryStateChangedEvent?.Invoke(this, EventArgs.Empty);
        }

        #region ISummaryState Members

        SummaryState ISummaryState.GetSummaryState()
        {
            SummaryState ss = default(SummaryState);
            ss.MainState = MainState.None;

            // Lazy creation of the status adapter; if it cannot be created the key stays missing
            // and the state None is returned.
            if (!m_AdapterDictionary.ContainsKey("StatusIcon"))
            {
                //lazy create
                if (CreatePropertyAdapter("StatusIcon") is null)
                {
                    return ss;
                }
            }

            // Identical maps to Enabled, Incomparable to None, Different to Warning, and any other
            // value to Unknown.
            switch ((OnlineCompareState)m_AdapterDictionary["StatusIcon"].PropertyValue)
            {
                case OnlineCompareState.Identical:
                    ss.MainState = MainState.Enabled;
                    break;
                case OnlineCompareState.Incomparable:
                    ss.MainState = MainState.None;
                    break;
                case OnlineCompareState.Different:
                    ss.MainState = MainState.Warning;
                    break;
                default:
                    ss.MainState = MainState.Unknown;
                    break;
            }

            return ss;
        }

        event EventHandler<EventArgs> ISummaryState.SummaryStateChanged
        {
            add { SummaryStateChangedEvent += value; }
            remove
            {
                // Removing from a null delegate is already harmless, so this check only skips the
                // call.
                if (SummaryStateChangedEvent != null)
                {
                    SummaryStateChangedEvent -= value;
                }
            }
        }

        public SummaryStateType SummaryStateType
        {
            get
            {
                return SummaryStateType.OnlineConfiguration;
            }
        }

        /// <summary>
        /// Fires when an the summary state is changed.
        /// </summary>
        public EventHandler<EventArgs> SummaryStateChangedEvent;

        #endregion

        /// <summary>
        /// Internal dispose method.
        /// </summary>
        /// <param name="disposing">Indicates if this is called from a disposing method or from the destructor.</param>
        private void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Each adapter is detached, unregistered from online notification if it is the
                // status adapter, and disposed; the cache is then cleared so a later lookup
                // creates new adapters.
                foreach (var entry in m_AdapterDictionary)
                {
                    entry.Value.PropertyChanged -= PropertyAdapterChanged;

                    // deregister for online state change notification
                    if (entry.Key.Equals("StatusIcon"))
                    {
                        m_PnvPropertyAdapterFactory.OnlineStateChangedProvider.UnRegisterForOnlineStateChanged((SafetyStatusIconAdapter)entry.Value);
                    }

                    if (entry.Value is IDisposable disposable)
                    {
                        disposable.Dispose();
                    }
                }

                m_AdapterDictionary.Clear();
            }
        }
    }
}
