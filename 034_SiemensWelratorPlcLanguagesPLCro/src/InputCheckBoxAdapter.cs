/*
 * Property-grid adapter for the "InputChecked" flag, which is stored in the shared
 * FilterManager.Filter table of the container. That table is the same Hashtable that
 * FilterManager.LoadFilterSettings fills. The flag also controls whether the "InputTextBox"
 * adapter is editable: checked makes it editable and unchecked makes it read-only. This happens in
 * two places, in ValidateValue while the user is still editing and in the PropertyValue setter
 * when the value is committed. Each change of ReadOnly on the text box makes InputTextBoxAdapter
 * raise its own PropertyChanged with UpdateControlState set.
 */
using System;
using System.Drawing.Design;
using Siemens.Automation.Basics.DataBinding;
using System.ComponentModel;

namespace Siemens.Welrator.PlcLanguages.PLCrossRef
{
  internal class InputCheckBoxAdapter : IPropertyAdapter, IPropertyValidateValue
  {
    #region Membervariable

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

    /// <summary>
    /// The getter reads from Filter, so this field holds only the last converted value.
    /// </summary>
    private bool m_Checked = true;

    #endregion

    #region Events
    public event EventHandler<PropertyAdapterUpdateEventArgs> PropertyChanged;
    #endregion

    #region Methoden

    public InputCheckBoxAdapter(FilterPropertyContainer propertyContainer)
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
        // Because Filter is a Hashtable, a missing "InputChecked" key returns null and does not
        // throw.
        return FilterPropertyContainer.FilterManager.Filter["InputChecked"];
      }
      set
      {
        // Only null is skipped. An empty or non-boolean string reaches Convert.ToBoolean and
        // throws FormatException.
        if (value != null)
        {
          m_Checked = Convert.ToBoolean(value);
          // The cast assumes PropertyAdapterList holds an InputTextBoxAdapter under
          // "InputTextBox". A missing entry gives a NullReferenceException and an entry of another
          // type gives an InvalidCastException.
          if (m_Checked)
          {
            ((InputTextBoxAdapter) FilterPropertyContainer.PropertyAdapterList["InputTextBox"]).ReadOnly = false;
          }
          else
          {
            ((InputTextBoxAdapter) FilterPropertyContainer.PropertyAdapterList["InputTextBox"]).ReadOnly = true;
          }
          // The original object is stored, not the converted bool, so a string "True" stays a
          // string in Filter.
          FilterPropertyContainer.FilterManager.Filter["InputChecked"] = value;
          // The text box is updated before this event, so listeners already see its new ReadOnly
          // state.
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
        const string m_name = "InputCheckBox";
        return m_name;
      }
      set
      {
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
    /// Valide the Input Value from the Selectedt field.
    /// Reason: In the Filtermanager, the Input Value is only valide if the InputCheckBox is activ.
    /// </summary>
    /// <param name="inputValue"></param>
    /// <param name="typeContext"></param>
    /// <param name="cultureInfo"></param>
    /// <param name="errorInfo"></param>
    /// <returns></returns>
    bool IPropertyValidateValue.ValidateValue(object inputValue, 
                                              ITypeDescriptorContext typeContext,
                                              System.Globalization.CultureInfo cultureInfo, 
                                              IErrorInfo errorInfo)
    {
      // Unlike the setter, this method checks the container, the list and the key before use, and
      // uses an as-cast. If anything is missing it returns true without changing the text box.
      if ((FilterPropertyContainer != null) && 
          (FilterPropertyContainer.PropertyAdapterList != null) &&
          (FilterPropertyContainer.PropertyAdapterList.Contains("InputTextBox")))
      {
        var inputTextBox = FilterPropertyContainer.PropertyAdapterList["InputTextBox"] as InputTextBoxAdapter;
        // A null inputValue converts to false, which makes the text box read-only.
        if (Convert.ToBoolean(inputValue))
        {
          if (inputTextBox != null)
          {
            inputTextBox.ReadOnly = false;
          }
        }
        else
        {
          if (inputTextBox != null)
          {
            inputTextBox.ReadOnly = true;
          }
        }
      }

      // The method never rejects a value; its only effect is to switch the text box.
      return true;
    }

    #endregion
  }
}
