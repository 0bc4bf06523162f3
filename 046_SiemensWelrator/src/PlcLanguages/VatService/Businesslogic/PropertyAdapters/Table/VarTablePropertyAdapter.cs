using System;
using System.Collections;
using System.ComponentModel;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;

namespace Siemens.Welrator.PlcLanguages.VatService.Businesslogic.PropertyAdapters.Table
{
  /// <summary>
  /// The VatPropertyAdapter is for databinding to the property editors.
  /// </summary>
  internal class VarTablePropertyAdapter : IPropertyAdapter
  {
    #region Fields

    /// <summary>
    /// Attribute name for this vattable
    /// </summary>
    private string m_AttributeName;

    /// <summary>
    /// property type for this vattable
    /// </summary>
    private Type m_Type;

    /// <summary>
    /// attribute set for this vattable
    /// </summary>
    private Type m_AttributeSetType;

    /// <summary>
    /// vattable
    /// </summary>
    private VarTableBase m_VarTable;

    /// <summary>
    /// indicates if an command is currently executed
    /// </summary>
    private bool m_ExecutingCommand = false;

    #endregion

    #region Constructors

    /// <summary>
    /// Initializes a new instance of the VatPropertyAdapter class.
    /// </summary>
    /// <param name="table">VatTableBase instance</param>
    /// <param name="attributeSetType">Type of attributeset of attribute</param>
    /// <param name="attributeName">Name of attribute</param>
    /// <param name="type">Type of attribute</param>
    public VarTablePropertyAdapter(VarTableBase table, Type attributeSetType, String attributeName, Type type)
    {
      this.m_VarTable = table;
      this.m_AttributeName = attributeName;     
      this.m_Type = type;

      this.m_AttributeSetType = attributeSetType;
    }

    #endregion // Constructors

    #region internal methods

    /// <summary>
    ///  Notifies the databinding mechanism about some changes in the VATs.
    /// </summary>
    internal void FirePropertyChangedEvent()
    {
      // When there is more than one subscriber the event is always raised. A single subscriber is
      // skipped while this adapter is running its own command, so the change it started does not
      // echo back to the editor.
      if (this.m_PropertyChangedEvent != null)
      {
        var invocationList = this.m_PropertyChangedEvent.GetInvocationList();
        if (invocationList.Length > 1)
        {
          this.m_PropertyChangedEvent(this, new PropertyAdapterUpdateEventArgs());
        }
        else
        {
          if (!this.m_ExecutingCommand)
          {
            this.m_PropertyChangedEvent(this, new PropertyAdapterUpdateEventArgs());
          }
        }
      }
    }

    #endregion

    #region IPropertyAdapter Members

    /// <summary>
    /// Gets whether the property is browseable.
    /// </summary>
    public bool Browsable
    {
      // "Name" is the only attribute this adapter handles; other attribute names are never
      // read-only and have a null value.
      get
      {
        return true;
      }
    }

    /// <summary>
    /// Gets the <see cref="TypeConverter"/>.
    /// </summary>
    public TypeConverter TypeConverter
    {
      get
      {
        return TypeDescriptor.GetConverter(this.PropertyType);
      }
    }

    /// <summary>
    /// Gets the type editor.
    /// </summary>
    public object TypeEditor
    {
      get
      {
        return TypeDescriptor.GetEditor(this.PropertyType, typeof(System.Drawing.Design.UITypeEditor));
      }
    }

    /// <summary>
    /// Gets whether the value is read only.
    /// </summary>
    public bool ReadOnly
    {
      get
      {
        var readOnlyEditor = false;
        switch (this.m_AttributeName)
        {
          case "Name":
            readOnlyEditor = GetReadOnlyName();
            break;
        }
        return readOnlyEditor;
      }
    }

    /// <summary>
    /// Always true in VAT
    /// </summary>
    public bool Enable
    {
      get
      {
        return true;
      }
    }

    /// <summary>
    /// Gets the name of the VAT property.
    /// </summary>
    public string PropertyName
    {
      get
      {
        return this.m_AttributeName;
      }
    }

    /// <summary>
    /// Gets the table that owns the property.
    /// </summary>
    public object PropertyOwner
    {
      get
      {
        return this.m_VarTable;
      }
    }

    /// <summary>
    /// Gets the type of the VAT property.
    /// </summary>
    public Type PropertyType
    {
      get
      {
        return this.m_Type;
      }
    }

    /// <summary>
    /// Gets or sets the value of the VAT property.
    /// </summary>
    public object PropertyValue
    {
      get
      {
        switch (this.m_AttributeName)
        {
          case "Name":
            return this.m_VarTable.Name;
          default:
            return null;
        }
      }

      set
      {
        // A command runs only when the value really changes, so assigning the same value puts
        // nothing on the undo stack.
        if (!object.Equals(this.PropertyValue, value))
        {
          // The flag holds back this adapter's own change notification while the command runs. It
          // is not reset if ExecuteCommand throws.
          this.m_ExecutingCommand = true;
          ExecuteCommand(value);
          this.m_ExecutingCommand = false;
        }
      }
    }

    /// <summary>
    /// Assigns some value via a property adapter to a VATtable, but leaves a potentially undo stack untouched.
    /// </summary>
    /// <param name="value">The value to assign</param>
    public void SetValueWithoutCommand(object value)
    {
      // This bypasses the command processor, so the change cannot be undone; attributes other than
      // "Name" are silently ignored.
      switch (this.m_AttributeName)
      {
        case "Name":
          this.m_VarTable.Name = (string)value;
          break;
      }
    }

    #region Event

    private event EventHandler<PropertyAdapterUpdateEventArgs> m_PropertyChangedEvent;

    /// <summary>
    /// PropertyAdapter PropertyChanged for databinding.
    /// </summary>
    public event EventHandler<PropertyAdapterUpdateEventArgs> PropertyChanged
    {
      add
      {
        this.m_PropertyChangedEvent += value;
      }

      remove
      {
        // Removal is guarded so that unsubscribing when there are no handlers does nothing.
        if (this.m_PropertyChangedEvent != null)
        {
          this.m_PropertyChangedEvent -= value;
        }
      }
    }
    #endregion // Event Handling

    #endregion // IPropertyAdapter Members

    #region IServiceProvider Members

    /// <summary>
    /// Returns a service object of type VatPropertyAdapter.
    /// </summary>
    /// <param name="serviceType">The service type.s</param>
    /// <returns>Service of VatPropertyAdapter type</returns>
    object IServiceProvider.GetService(Type serviceType)
    {
      if (serviceType == typeof(IPropertyAdapter))
      {
        return this;
      }

      return null;
    }
    #endregion // IServiceProvider Members

    #region Methods

    /// <summary>
    /// Evaluates if the name has readonly state.
    /// </summary>
    /// <returns>is readonly</returns>
    private bool GetReadOnlyName()
    {
      // Force-extension tables, and an adapter without a table, keep the name read-only.
      if (this.m_VarTable == null || this.m_VarTable is VarTableForceExtension)
      {
        return true;
      }
      return false;
    }

    /// <summary>
    /// Executes a command to change an attribute
    /// </summary>
    /// <param name="attributeValue">the new attribute value</param>
    /// <returns>The result of the commandprocessing.</returns>
    private CommandReturnCodes ExecuteCommand(object attributeValue)
    {
      NameObjectCollection nameObjectCollection = new NameObjectCollection();
      nameObjectCollection.Add("Name", this.PropertyName);
      nameObjectCollection.Add("Value", attributeValue);
      nameObjectCollection.Add("PropertyAdapter", this);
      IList argList = new System.Collections.Generic.List<IPropertyContainer>();
      // The table is wrapped as a property container because the "Common.SetProperty" command
      // works on a list of such containers.
      argList.Add(m_VarTable.GetService(typeof(IPropertyContainer)));
      ICommand command = m_VarTable.Service.CommandProcessor.CreateCommand("Common.SetProperty", argList, nameObjectCollection);
      // This null check comes after m_VarTable has already been dereferenced two lines earlier.
      if (this.m_VarTable != null)
      {
        command.ContextObject = ((IBusinessLogicObject)m_VarTable).CoreObject;
      }
      ICommand commandResult = this.m_VarTable.Service.CommandProcessor.Execute(command);
      return commandResult.CommandResult.ReturnCode;
    }
    #endregion
  }
}
