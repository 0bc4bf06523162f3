/*
 * Wraps a business-logic property adapter for one grid cell and passes its value, name, owner,
 * type, read-only and browsable state straight through. The cell counts as enabled only when the
 * source adapter is enabled and a second adapter, holding the system-logging switch, reads 1.
 * Writes to the cell, and any change raised by either source adapter, are re-raised from this
 * wrapper as one notification that carries every change reason. Validation goes to the source
 * adapter's own validator, which is fetched through its service provider.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using System;
using System.ComponentModel;
using System.Globalization;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.View.BrowsableGrid.BrowsableData.Adapter
{
/// <summary>
/// This adapter forwards all functionality to its source adapter <see ref="m_BlPropertyAdapter"/>. 
/// For <see cref="IPropertyAdapter.Enable"/> and <see cref="IPropertyAdapter.PropertyChanged"/> all properties are checked.
/// </summary>
internal class GridCellAdapter : IPropertyAdapter, IServiceProvider, IPropertyValidateValue
{
    #region member data

    /// <summary>
    /// Source adapter that supplies the cell's value and most of its metadata; it also provides the
    /// validator used in ValidateValue.
    /// </summary>
    private readonly IPropertyAdapter m_BlPropertyAdapter;
    /// <summary>
    /// Adapter whose value, converted to an unsigned integer, gates the cell's Enable state.
    /// </summary>
    private readonly IPropertyAdapter m_EnableSysLogPropertyAdapter;
    /// <summary>
    /// Subscribers to this wrapper's PropertyChanged; null while none are attached.
    /// </summary>
    private EventHandler<PropertyAdapterUpdateEventArgs> m_PropertyChanged;

    #endregion member data

    internal GridCellAdapter(IPropertyAdapter blPropertyAdapter, IPropertyAdapter enableSysLogPropertyAdapter)
    {
        m_BlPropertyAdapter = blPropertyAdapter;
        m_EnableSysLogPropertyAdapter = enableSysLogPropertyAdapter;
    }

    #region Implements IPropertyAdapter

    #region Properties

    object IPropertyAdapter.PropertyValue
    {
        get { return m_BlPropertyAdapter.PropertyValue; }
        set
        {
            m_BlPropertyAdapter.PropertyValue = value;
            // After the write, every reason is flagged, so listeners re-read all aspects of the
            // cell and not only its value.
            if (m_PropertyChanged != null)
            {
                m_PropertyChanged(this, new PropertyAdapterUpdateEventArgs(null, PropertyChangedReason.None | PropertyChangedReason.EnabledChanged | PropertyChangedReason.RequiredChanged | PropertyChangedReason.FormatChanged | PropertyChangedReason.ErrorInfoChanged
                                                                                                                    | PropertyChangedReason.TypeConverterChanged | PropertyChangedReason.TypeEditorChanged | PropertyChangedReason.ReadOnlyChanged | PropertyChangedReason.BrowsableChanged | PropertyChangedReason.PropertyValueChanged, true, false));
            }
        }
    }

    TypeConverter IPropertyAdapter.TypeConverter
    {
        // Returns a new base TypeConverter on each get rather than the source adapter's converter,
        // so the grid gets only the default conversion behaviour.
        get { return new TypeConverter(); }
    }

    object IPropertyAdapter.TypeEditor
    {
        get { return null; }
    }

    bool IPropertyAdapter.ReadOnly
    {
        get { return m_BlPropertyAdapter.ReadOnly; }
    }

    bool IPropertyAdapter.Browsable
    {
        get { return m_BlPropertyAdapter.Browsable; }
    }

    bool IPropertyAdapter.Enable
    {
        get { return IsEnable(); }
    }

    private bool IsEnable()
    {
        // Example: a switch value of true or 1 converts to 1, and the cell is enabled if the
        // source adapter is also enabled; false, 0 or null disable it, because Convert.ToUInt32
        // maps null to 0. A value that Convert cannot handle throws here.
        return Convert.ToUInt32(m_EnableSysLogPropertyAdapter.PropertyValue) == 1 &&
               m_BlPropertyAdapter.Enable;
    }

    /// <summary>
    /// Gets the name of the property to adapt.
    /// </summary>
    string IPropertyAdapter.PropertyName
    {
        get { return m_BlPropertyAdapter.PropertyName; }
    }

    object IPropertyAdapter.PropertyOwner
    {
        get { return m_BlPropertyAdapter.PropertyOwner; }
    }

    Type IPropertyAdapter.PropertyType
    {
        get { return m_BlPropertyAdapter.PropertyType; }
    }

    #endregion

    #region Events

    event EventHandler<PropertyAdapterUpdateEventArgs> IPropertyAdapter.PropertyChanged
    {
        add
        {
            // Each add also hooks the forwarding handler onto both source adapters, and each
            // remove unhooks it once, so adds and removes must be paired to keep forwarded
            // notifications in step with subscribers.
            m_PropertyChanged += value;
            m_BlPropertyAdapter.PropertyChanged += DependentPropertyAdapterOnPropertyChanged;
            m_EnableSysLogPropertyAdapter.PropertyChanged += DependentPropertyAdapterOnPropertyChanged;
        }
        remove
        {
            m_PropertyChanged -= value;
            m_BlPropertyAdapter.PropertyChanged -= DependentPropertyAdapterOnPropertyChanged;
            m_EnableSysLogPropertyAdapter.PropertyChanged -= DependentPropertyAdapterOnPropertyChanged;
        }
    }

    private void DependentPropertyAdapterOnPropertyChanged(object sender, PropertyAdapterUpdateEventArgs e)
    {
        if (m_PropertyChanged != null)
        {
            // Ignores what changed in the source and re-raises with this wrapper as sender and
            // every reason flagged, because a change of the switch affects Enable while a change
            // of the source can affect any aspect.
            m_PropertyChanged(this, new PropertyAdapterUpdateEventArgs(null, PropertyChangedReason.None | PropertyChangedReason.EnabledChanged | PropertyChangedReason.RequiredChanged | PropertyChangedReason.FormatChanged | PropertyChangedReason.ErrorInfoChanged
                                                                                                                | PropertyChangedReason.TypeConverterChanged | PropertyChangedReason.TypeEditorChanged | PropertyChangedReason.ReadOnlyChanged | PropertyChangedReason.BrowsableChanged | PropertyChangedReason.PropertyValueChanged, true, false));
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
        // Only the two interfaces this class answers for are served; any other type, including
        // IServiceProvider itself, yields null.
        if (serviceType == typeof(IPropertyAdapter) || serviceType == typeof(IPropertyValidateValue))
            return this;
        return null;
    }

    /// <summary>
    /// Not supported; the call is ignored.
    /// </summary>
    void IPropertyAdapter.SetValueWithoutCommand(object value)
    {
    }

    #endregion


    #region Implements IPropertyValidateValue

    bool IPropertyValidateValue.ValidateValue(object inputValue, ITypeDescriptorContext typeContext, CultureInfo cultureInfo,
        IErrorInfo errorInfo)
    {
        // The source adapter must implement IServiceProvider, or the cast throws
        // InvalidCastException; the validator it returns alone decides the result.
        var validator = ((IServiceProvider) m_BlPropertyAdapter).GetService(typeof (IPropertyValidateValue)) as IPropertyValidateValue;
        return validator.ValidateValue(inputValue, typeContext, cultureInfo, errorInfo);
    }

    #endregion
}

}
