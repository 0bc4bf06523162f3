/*
 * Forwards property access on an organization-block event object to one adapter per attribute. The
 * list of forwarded names is built once, on first use, from two attribute sets of the core
 * object's meta model, so CoreObject must be set before Properties or the indexer is read. The
 * indexer returns a new adapter for a listed name and null for any other name. Subscribing to or
 * unsubscribing from ObjectChanged throws, and GetService answers only for the forwarder
 * interface.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Lang.Model.Blocks;

namespace Siemens.Welrator.PlcLanguages.BlockLogic;

internal class OBEventBusinesslogic : IBusinessLogicObject, IPropertyContainerForwarder, IServiceProvider
{
    private IList<string> m_ForwardedAttributes;

    private ICoreObject m_CoreObject;

    event EventHandler IPropertyContainerForwarder.ObjectChanged
    {
        add
        {
            throw new NotSupportedException();
        }
        remove
        {
            throw new NotSupportedException();
        }
    }

    IList<string> IPropertyContainerForwarder.Properties
    {
        get
        {
            InitializePropertyContainer();
            return m_ForwardedAttributes;
        }
    }

    IPropertyAdapter IPropertyContainerForwarder.this[string name]
    {
        get
        {
            InitializePropertyContainer();
            // Every lookup of a listed name creates a new adapter instance.
            if (m_ForwardedAttributes.Contains(name))
            {
                return new PropertyAdapterOBEvents(m_CoreObject, name);
            }
            return null;
        }
    }

    ICoreObject IBusinessLogicObject.CoreObject
    {
        get
        {
            return m_CoreObject;
        }
        set
        {
            m_CoreObject = value;
        }
    }

    public OBEventBusinesslogic()
    {
    }

    object IServiceProvider.GetService(Type serviceType)
    {
        if (serviceType == typeof(IPropertyContainerForwarder))
        {
            return this;
        }
        return null;
    }

    private void InitializePropertyContainer()
    {
        // The list is built only once; later changes to the meta model are not picked up.
        if (m_ForwardedAttributes != null)
        {
            return;
        }
        m_ForwardedAttributes = new List<string>();
        IAttributeSetInfo attributeSet = m_CoreObject.Context.Meta.GetAttributeSet(typeof(ICyclicInterruptEventData).FullName);
        foreach (IAttributeInfo attribute in attributeSet.Attributes)
        {
            // Cyclic interrupt attributes come first, then the event data attributes. A name
            // present in both sets appears twice.
            m_ForwardedAttributes.Add(attribute.FullName);
        }
        IAttributeSetInfo attributeSet2 = m_CoreObject.Context.Meta.GetAttributeSet(typeof(IOrganizationBlockEventDataAttributes).FullName);
        foreach (IAttributeInfo attribute2 in attributeSet2.Attributes)
        {
            m_ForwardedAttributes.Add(attribute2.FullName);
        }
    }
}
