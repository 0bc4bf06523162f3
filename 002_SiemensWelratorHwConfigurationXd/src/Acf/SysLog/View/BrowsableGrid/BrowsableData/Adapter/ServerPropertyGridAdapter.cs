using System;
using System.ComponentModel;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.Basics.Browsing;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.View.BrowsableGrid.BrowsableData.Browsable;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.View.BrowsableGrid.BrowsableData.Adapter
{

/// <summary>
/// This adapter provides <see ref="m_ServerTopLevelBrowsable"/> as the value of the server grid.
/// </summary>
internal class ServerPropertyGridAdapter : IPropertyAdapter, IServiceProvider
{

    #region member data

    /// <summary>
    /// Holds whatever was set; the interface getter does not return it.
    /// </summary>
    private object m_PropertyValue;
    private readonly ISysLogServerTopLevelBrowsable m_ServerTopLevelBrowsable;

    #endregion member data

    internal ServerPropertyGridAdapter(ISysLogServerTopLevelBrowsable serverTopLevelBrowsable)
    {
        //navigation root node
        m_ServerTopLevelBrowsable = serverTopLevelBrowsable;
    }


    object IPropertyAdapter.PropertyValue
    {
        // The interface getter always returns the browsable root, whatever value was set; a set
        // value can be read only through the public property.
        get { return m_ServerTopLevelBrowsable; }
        set { m_PropertyValue = value; }
    }

    TypeConverter IPropertyAdapter.TypeConverter
    {
        get { return null; }
    }

    object IPropertyAdapter.TypeEditor
    {
        get { return null; }
    }

    bool IPropertyAdapter.ReadOnly
    {
        // The grid container itself is always read-only.
        get { return true; }
    }

    bool IPropertyAdapter.Browsable
    {
        get { return true; }
    }

    bool IPropertyAdapter.Enable
    {
        // Always disabled; the cells carry their own enable state.
        get { return false; }
    }

    /// <summary>
    /// Gets the name of the property to adapt.
    /// </summary>
    string IPropertyAdapter.PropertyName
    {
        // Must match the "ServerPropertyContainers" name used by the view model and the adapter
        // factory.
        get { return "ServerPropertyContainers"; }
    }


    object IPropertyAdapter.PropertyOwner
    {
        get { return this; }
    }

    Type IPropertyAdapter.PropertyType
    {
        get { return typeof(BrowsableCollection); }
    }

    #region Implements IPropertyAdapter

    /// <summary>
    /// THINGCONTROLCLIENT needs a public property
    /// </summary>
    public object PropertyValue           // real value of this adapter
    {
        get { return m_PropertyValue; }
        set { m_PropertyValue = value; }
    }

    #region Events

    /// <summary>
    /// No change notifications are ever raised, and subscriptions are dropped.
    /// </summary>
    event EventHandler<PropertyAdapterUpdateEventArgs> IPropertyAdapter.PropertyChanged
    {
        add
        {
        }
        remove
        {
        }
    }
    #endregion

    /// <summary>
    /// Gets the object providing interfaces of <paramref name="serviceType"/> (at least of <see cref="IPropertyAdapter" />).
    /// </summary>
    /// <param name="serviceType">The interface type to be provided. It shall at least be <see cref="IPropertyAdapter" />.</param>
    /// <returns>Required service object which implements <paramref name="serviceType"/>.</returns>
    object IServiceProvider.GetService(Type serviceType)
    {
        // No services, so no validator is offered for this adapter.
        return null;
    }

    /// <summary>
    /// Request explicitly to set the value without forwarding the change to the CommandStack.
    /// </summary>
    /// <param name="value">A new value of the property.</param>
    void IPropertyAdapter.SetValueWithoutCommand(object value)
    {
    }
    #endregion
}

}
