using System;
using System.Drawing.Design;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.UI.Controls;
using System.ComponentModel;

namespace Siemens.Welrator.PlcLanguages.PLCrossRef
{
  /// <summary>
  /// Adapter class to connect the Property Grid with the InputTextBox data.
  /// </summary>
  internal class InputTextBoxAdapter : IPropertyAdapter, IPropertyValidateValue
  {
    #region Membervariables

    private bool m_ReadOnly;
    
    internal EventHandler m_ValueChanged;

    private FilterPropertyContainer m_FilterPropertyContainer;

    internal FilterPropertyContainer FilterPropertyContainer
    {
      get
      {
        return m_FilterPropertyContainer;
      }

      set
      {
        m_FilterPropertyContainer = value;
      }
    }

    FilterManager m_FilterManager;

    #endregion

    #region Events
    public event EventHandler<PropertyAdapterUpdateEventArgs> PropertyChanged;
    #endregion

    #region Methoden
    public InputTextBoxAdapter(FilterPropertyContainer propertyContainer, FilterManager filterManager)
    {
      FilterPropertyContainer = propertyContainer;
      this.m_FilterManager = filterManager;
    }

    public bool Browsable
    {
      get
      {
        return true;
      }
    }

    public object PropertyValue
    {
      get
      {
        return FilterPropertyContainer.FilterManager.Filter["InputValue"];
      }
      set
      {
        // A missing or null InputValue entry counts as null.
        object storedValue = FilterPropertyContainer.FilterManager.Filter["InputValue"];
        string content = storedValue == null ? null : storedValue.ToString();
        FilterPropertyContainer.FilterManager.Filter["InputValue"] = value;

        // The event fires only when the value really changes, so re-setting the same text does not
        // refresh the grid.
        if (!object.Equals(value, content))
        {
          OnPropertyChanged();
        }
      }
    }

    public TypeConverter TypeConverter
    {
      get
      {
        return TypeDescriptor.GetConverter(typeof(string));
      }
      set
      {
        if (value == null)
        {
          throw new ArgumentNullException("value");
        }
      }
    }

    public object TypeEditor
    {
      get
      {
        return TypeDescriptor.GetEditor(typeof(string), typeof(UITypeEditor));
      }
    }

    public bool ReadOnly
    {
      get
      {
        return m_ReadOnly;
      }
      set
      {
        m_ReadOnly = value;
        // Toggling read-only sends a SettingChanged update with UpdateControlState set, so the
        // grid redraws the field's enabled state.
        OnPropertyChanged(Convert.ToBoolean(value));
      }
    }

    public bool Enable
    {
      get
      {
        if (ReadOnly)
        {
          return false;
        }
        return true;
      }
    }

    public Type PropertyType
    {
      get
      {
        return typeof(string);
      }
    }

    public string PropertyName
    {
      get
      {
        const string m_name = "InputTextBox";
        return m_name;
      }
    }

    public object PropertyOwner
    {
      get
      {
        return FilterPropertyContainer;
      }
      set
      {
        if (value == null)
        {
          throw new ArgumentNullException("value");
        }
      }
    }

    public Type ValueType
    {
      get
      {
        return null;
      }
    }

    /// <summary>
    /// Help routine to call event PropertyChanged
    /// </summary>
    public virtual void OnPropertyChanged()
    {
      // UpdateControlState is false and an OK error info is passed, so a value change also clears
      // any earlier error shown for the field.
      PropertyChanged?.Invoke(this, new PropertyAdapterUpdateEventArgs {UpdateControlState = false, ErrorInfo = new RolloutInfo(string.Empty, ErrorState.OK)});
    }

    /// <summary>
    /// Help routine to call event PropertyChanged
    /// </summary>
    /// <param name="checkBox">Event with bool value for PropertyChanged == true or false</param>
    public virtual void OnPropertyChanged(bool checkBox)
    {
      if (PropertyChanged != null)
      {
        var e = new PropertyAdapterUpdateEventArgs {UpdateControlState = true, PropertyChangedReason = PropertyChangedReason.SettingChanged};
        PropertyChanged(this, e);
      }
    }

    /// <summary>
    /// For internall use of the Framework PropertyGrid
    /// </summary>
    /// <param name="serviceType"></param>
    /// <returns></returns>
    public object GetService(Type serviceType)
    {
      if (serviceType == typeof(IPropertyValidateValue))
      {
        return this;
      }
      return null;
    }

    /// <summary>
    /// For internall use of the Framework PropertyGrid
    /// </summary>
    /// <param name="value"></param>
    public void SetValueWithoutCommand(object value)
    {
    }

    /// <summary>
    /// Validate the User Input
    /// </summary>
    /// <param name="inputValue">Text which typed in in the field</param>
    /// <param name="typeContext"></param>
    /// <param name="cultureInfo"></param>
    /// <param name="errorInfo">RolloutInfo</param>
    /// <returns>true if valid, errorString = null, Else false errorString = errortext.</returns>
    bool IPropertyValidateValue.ValidateValue(object inputValue, ITypeDescriptorContext typeContext, System.Globalization.CultureInfo cultureInfo, IErrorInfo errorInfo)
    {
      // The typed text is checked by the shared filter rules; on failure the error info carries
      // the message and a strong error state.
      return AdapterHelper.ValidateFilterInput(m_FilterManager, inputValue, ref errorInfo);
    }

    #endregion
  }
}
