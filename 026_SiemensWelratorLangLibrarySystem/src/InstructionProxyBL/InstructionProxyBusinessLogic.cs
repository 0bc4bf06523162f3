/*
 * Business logic object for an instruction proxy core object. Through IServiceProvider it hands
 * out itself as an IPropertyContainerForwarder. That forwarder knows exactly one property, the
 * core Name attribute, which it serves through an InstructionProxyNameAdapter over the same core
 * object; every other property name yields null.
 */
using System.Collections.Generic;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.Library.SystemLibrary.DOL.InstructionProxyBL
{
    /// <summary>
    /// The business logic for an instruction proxy, providing a property container forwarder for the attribute Name
    /// </summary>
    internal class InstructionProxyBusinessLogic
        : IBusinessLogicObject, System.IServiceProvider, IPropertyContainerForwarder
    {
        private const string c_Attribute_CoreAttributeName = "Siemens.Automation.ObjectFrame.ICoreAttributes.Name";

        private readonly ICoreObject m_CoreObject;
        private readonly int m_ServiceCookie;

        public InstructionProxyBusinessLogic(ICoreObject coreObject, int serviceCookie)
        {
            m_CoreObject = coreObject;
            m_ServiceCookie = serviceCookie;
        }

        ICoreObject IBusinessLogicObject.CoreObject
        {
            get { return m_CoreObject; }
            // The core object is fixed at construction, and assigning it through the interface
            // throws NotSupportedException.
            set { throw new System.NotSupportedException("The property must not be set!"); }
        }

        IPropertyAdapter IPropertyContainerForwarder.this[string name] 
        {
            get 
            {
                // The name must match the full attribute name exactly (ordinal comparison). Each
                // lookup creates a new adapter, so no adapter state is shared between calls.
                if(name == c_Attribute_CoreAttributeName)
                {
                    return new InstructionProxyNameAdapter(m_CoreObject);
                }

                return null;
            }
        }

        System.Collections.Generic.IList<string> IPropertyContainerForwarder.Properties 
        {
            // A fresh single-entry list is returned on every read, so a caller changing it does
            // not affect later reads.
            get { return new List<string>{c_Attribute_CoreAttributeName}; }
        }

        event System.EventHandler IPropertyContainerForwarder.ObjectChanged
        {
            add { throw new System.NotImplementedException(); }
            remove { throw new System.NotImplementedException(); }
        }

        object System.IServiceProvider.GetService(System.Type serviceType)
        {
            // Only the forwarder interface is served; any other service type gives null.
            if (serviceType == typeof(IPropertyContainerForwarder))
                return this;

            return null;
        }
    }
}
