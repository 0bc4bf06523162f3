using System;
using System.Collections.Generic;
using System.Linq;

using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;


namespace Siemens.Welrator.PlcLanguages.BlockLogic.LibraryTypes
{
    /// <summary>
    /// Provides the type specific adapter required by the S7 - PLC data viewing framework for object based data viewing
    /// (e.g. type attribute or feature dialog).
    /// </summary>
    public class IECPLByCopyTypeAdapterLogic : IBusinessLogicObject, IPropertyContainerForwarder, IServiceProvider
    {
        #region Fields

        /// <summary>
        /// Holds the only adapter, for the core Name attribute; Properties and the indexer read
        /// from this map.
        /// </summary>
        private readonly IDictionary<string, IPropertyAdapter> m_AdaptersByName;

        #endregion // Fields

        #region Construction

        /// <summary>
        /// Constructor used by the AOM for deserialization.  Since this logic object doesn't serve a ContainerLogicInterface and
        /// PropertiesLogicInterface, there's no one to call the initialize method.  Therefore we need to initialize our own private
        /// state.
        /// </summary>
        public IECPLByCopyTypeAdapterLogic(ICoreObject coreObject)
        {
            CoreObject = coreObject;
            m_AdaptersByName = new PEDictionary<string,IPropertyAdapter>();
            // The key is the full attribute name that the data viewing framework asks for; a
            // different key would make the name adapter unreachable.
            m_AdaptersByName.Add("Siemens.Automation.ObjectFrame.ICoreAttributes.Name", new IECPLByCopyTypeNameForwardingReceiver(CoreObject));
        }

        #endregion // Construction

        #region Interface IBusinessLogicObject

        public ICoreObject CoreObject { get; set; }

        public event EventHandler ObjectChanged;

        #endregion // Interface IBusinessLogicObject

        #region Interface IPropertyContainerForwarder

        /// <summary>
        /// Gets the sequence of all names of all available sub-properties that this property container
        /// contains.
        /// </summary>
        public IList<string> Properties
        {
            get
            {
                return m_AdaptersByName.Keys.ToList<string>();
            }
        }

        /// <summary>
        /// Gets a reference to a sub-property of this property container.
        /// </summary>
        /// <param name="name">
        /// Name of the sub-property
        /// </param>
        /// <returns>
        /// Returns a reference to the sub-property or null if no sub-property with this name could be found.
        /// </returns>
        public IPropertyAdapter this[string name]
        {
            get
            {
                IPropertyAdapter result = null;
                // An unknown name leaves result null, so the indexer returns null rather than
                // throwing.
                m_AdaptersByName.TryGetValue(name, out result);
                return result;
            }
        }

        #endregion // Interface IPropertyContainerForwarder

        #region Event Source

        /// <summary>
        /// Raises the ObjectChanged event.
        /// </summary>
        /// <param name="e">
        /// Additional information about the event.
        /// </param>
        public void OnObjectChanged(EventArgs e)
        {
            // Copy-free null check: a handler removed on another thread between test and call
            // could still cause a NullReferenceException.
            if (ObjectChanged != null)
                ObjectChanged(this, e);
        }

        #endregion // Event Source

        #region Interface IServiceProvider

        /// <summary>
        /// Gets the service object of the specified type.
        /// </summary>
        /// <param name="serviceType">
        /// An object specifying the type of service object to get.
        /// </param>
        /// <returns>A service object of type <paramref name="serviceType"/>.
        /// -or-
        /// null if there is no service object of type <paramref name="serviceType"/>.
        /// </returns>
        public object GetService(Type serviceType)
        {
            // Only the two interfaces this object serves are answered; every other request yields
            // null so the framework can fall back.
            if (typeof(IBusinessLogicObject) == serviceType)
                return this;
            if (typeof(IPropertyContainerForwarder) == serviceType)
                return this;
            return null;
        }

        #endregion // Interface IServiceProvider
    }
}
