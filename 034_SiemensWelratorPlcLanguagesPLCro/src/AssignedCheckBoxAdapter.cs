/*
 * Property-grid adapter for a boolean "AssignedCheckBox" value that is kept only in this instance,
 * not in FilterManager.Filter. Setting a non-empty value converts it to bool and raises
 * PropertyChanged. The setters of TypeConverter, PropertyName and PropertyOwner only reject null
 * and otherwise ignore the value. GetService returns this object as IPropertyValidateValue, and
 * its ValidateValue accepts every input.
 */
using System;
using System.Drawing.Design;
using Siemens.Automation.Basics.DataBinding;
using System.ComponentModel;


namespace Siemens.Welrator.PlcLanguages.PLCrossRef
{
  /// <summary>
  /// Class to connect the CheckBoxes and Input fields with the Adapter
  /// </summary>
  internal class AssignedCheckBoxAdapter : IPropertyAdapter, IPropertyValidateValue
  {
    #region Members

    /// <summary>
    /// Stored and returned as set; Enable does not read it and stays true.
    /// </summary>
    private bool m_ReadOnly;

    internal EventHandler m_ValueChanged;

    /// <summary>
    /// PropertyValue reports true until a value has been set.
    /// </summary>
    private bool m_Checked = true;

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

    #endregion

    #region Events
    public event EventHandler<PropertyAdapterUpdateEventArgs> PropertyChanged;
    #endregion

    #region Methoden

    public AssignedCheckBoxAdapter(FilterPropertyContainer propertyContainer)
    {
      FilterPropertyContainer = propertyContainer;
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
        return m_Checked;
      }
      set
      {
        // Null or text that converts to an empty string is ignored and raises no event. Otherwise
        // Convert.ToBoolean accepts a bool or the text "true"/"false" in any case, and throws
        // FormatException for other text such as "1".
        if ((value != null) && (value.ToString().Length > 0))
        {
          m_Checked = Convert.ToBoolean(value);
          // Raised on every accepted set, even when the value is the same as before.
          OnPropertyChanged();
        }
      }
    }

    public TypeConverter TypeConverter
    {
      get
      {
        // Returns a string converter even though PropertyType reports bool.
        return TypeDescriptor.GetConverter(typeof(string));
      }
      // The assigned converter is not stored; this setter only rejects null.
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
      }
    }

    public bool Enable
    {
      get
      {
        return true;
      }
    }

    public Type PropertyType
    {
      get
      {
        return typeof(bool);
      }
    }

    public string PropertyName
    {
      get
      {
        const string m_name = "AssignedCheckBox";
        return m_name;
      }
      set
      {
        // The name is fixed, so this setter only rejects null.
        if (value == null)
        {
          throw new ArgumentNullException("value");
        }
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
        // The owner is always the container passed to the constructor; this setter only rejects
        // null.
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
      PropertyChanged?.Invoke(this, new PropertyAdapterUpdateEventArgs());
    }

    /// <summary>
    /// Internal Method
    /// </summary>
    /// <param name="serviceType"></param>
    /// <returns></returns>
    public object GetService(Type serviceType)
    {
      // Any other service type returns null.
      if (serviceType == typeof(IPropertyValidateValue))
      {
        return this;
      }
      return null;
    }

    /// <summary>
    /// Internal Method
    /// </summary>
    /// <param name="value"></param>
    public void SetValueWithoutCommand(object value)
    {
    }

    /// <summary>
    /// Internal Method for Grid
    /// </summary>
    /// <param name="inputValue"></param>
    /// <param name="typeContext"></param>
    /// <param name="cultureInfo"></param>
    /// <param name="errorInfo"></param>
    /// <returns>Always: true</returns>
    bool IPropertyValidateValue.ValidateValue(object inputValue, ITypeDescriptorContext typeContext,
      System.Globalization.CultureInfo cultureInfo, IErrorInfo errorInfo)
    {
      // Every input is accepted, including null and non-boolean text.
      return true;    
    }
    #endregion
  }
}
