namespace Siemens.Welrator.PlcLanguages.VatService.Businesslogic.PropertyAdapters.Line
{
  // System
  using System;
  using System.Collections;
  using System.Collections.Generic;
  using System.ComponentModel;
  using System.Drawing.Design;
  using System.Globalization;

  // Siemens
  using Siemens.Automation.Basics;
  using Siemens.Automation.Basics.DataBinding;
  using Siemens.Automation.CommonServices;
  using Siemens.Automation.DomainServices;
  using Siemens.Welrator.PlcLanguages.VatService.Resource;
  using VatService = Siemens.Welrator.PlcLanguages.VatService.VatService;
  using Siemens.Welrator.Lang.VatService.Businesslogic.FitForJob;

  /// <summary>
  /// Abstract base class for all PropertyAdapters which are available in the VarLine class.
  /// </summary>
  internal abstract class VarLinePropertyAdapterBase : IVarLinePropertyAdapter, IPropertyAdapter, IServiceProvider, IPropertyValidateValue
  {
    #region Construction and Destruction

    /// <summary>
    /// Base constructor.
    /// </summary>
    /// <param name="varLine">The VarLine the property adapter is constructed for.</param>
    protected VarLinePropertyAdapterBase(IVarLineInternal varLine)
    {
      // Every adapter is bound to exactly one line; the Line property never changes afterwards.
      if (varLine == null)
      {
        throw new ArgumentNullException(nameof(varLine));
      }
      this.Line = varLine;
      // Starts with a cleared error info; the valid flag stays false, so the first read of
      // ErrorInfo revalidates.
      this.m_ErrorInfo = new VatErrorInfo(ErrorState.NoError, string.Empty, 0);
    }
    #endregion Construction and Destruction

    #region Private Classes

    /// <summary>
    /// Error info implementation
    /// </summary>
    private class ErrorInfoImplementation : IErrorInfo
    {
      #region Properties

      /// <summary>
      /// Get the error state which may be NoError, HintToUser, RedundantError or Error.
      /// The state has to be set by validate methods.
      /// </summary>
      public ErrorState ErrorState
      {
        get;
        set;
      }

      /// <summary>
      /// Get or set the error description.
      /// </summary>
      public string ErrorDescription
      {
        get;
        set;
      }
      #endregion Properties

      #region Construction and Destruction

      /// <summary>
      /// Consturctor sets the properties ErrorState and ErrorDescription.
      /// </summary>
      /// <param name="errorState">The error state to be set.</param>
      /// <param name="errorDescription">The error description to be set.</param>
      public ErrorInfoImplementation(ErrorState errorState, MultiLanguageString errorDescription)
      {
        ErrorState = errorState;
        ErrorDescription = errorDescription.ToString();
      }
      #endregion Construction and Destruction
    } // class ErrorInfoImplementation
    #endregion Private Classes

    #region Abstract VatTableRelayAdapterBase Implementations

    public abstract string AttributeId
    {
      get;
    }
    public abstract IVatErrorInfo DetermineErrorDescription(string strVal, Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent ident);


    public abstract bool ReadOnly
    {
      get;
    }

    protected abstract IVatErrorInfo ValidateValueBeforeAssignment(object inputValue, ITypeDescriptorContext typeContext, CultureInfo cultureInfo);

    protected abstract IVatErrorInfo ReValidateCurrentValue();
    #endregion

    #region Virtual VatTableRelayAdapterBase Implementations

    /// <summary>
    /// Get the var line the property adapter belongs to.
    /// </summary>
    public IVarLineInternal Line { get; }

    /// <summary>
    /// Fires the PropertyChanged event.
    /// </summary>
    public void FirePropertyChangedEvent()
    {
      // Invalidating first means the ErrorInfo read below revalidates the new value instead of
      // returning a stale cached result.
      this.m_ErrorInfoValid = false;

      if (this.PropertyChanged != null)
      {
        PropertyAdapterUpdateEventArgs args = new PropertyAdapterUpdateEventArgs();
        args.ErrorInfo = new ErrorInfoImplementation(this.ErrorInfo.ErrorState, this.ErrorInfo.ErrorDescription);

        PropertyChanged(this, args);
      }
    }

    /// <summary>
    /// Resets teh internal error info via RelayAdapterBase.ResetErrorInfoValid method.
    /// </summary>
    public void ResetErrorInfoValid()
    {
      this.m_ErrorInfoValid = false;
      // Resets both the cache and the stored value; the next ErrorInfo read recomputes it.
      this.m_ErrorInfo = new VatErrorInfo(ErrorState.NoError, string.Empty, 0);
    }

    /// <summary>
    /// Returns a type editor for this property type and specified editor base type.
    /// </summary>
    /// <value>The type editor.</value>
    public object TypeEditor
    {
      get
      {
        return TypeDescriptor.GetEditor(this.PropertyType, typeof(UITypeEditor));
      }
    }

    /// <summary>
    /// Get or set the value of the cell.
    /// </summary>
    public virtual object PropertyValue
    {
      get
      {
        string result = ((IDomainGridObject)this.Line.LineView).GetStringAttribute(this.AttributeId);
        return string.IsNullOrEmpty(result) ? string.Empty : result;
      }

      set
      {
        this.SetPropertyValueByCommand(value);
      }
    }


    /// <summary>
    /// Invokes Common.SetProperty if the propertyValue has changed.
    /// </summary>
    protected void SetPropertyValueByCommand(object value, bool force = false)
    {
      // Read-only cells ignore writes silently.
      if (this.ReadOnly)
      {
        return;
      }
      // Without force, an unchanged value creates no command and raises no change event.
      if (force || !object.Equals(this.PropertyValue, value))
      {
        NameObjectCollection parameters = new NameObjectCollection();
        parameters.Add("Name", this.PropertyName);
        parameters.Add("Value", value);
        parameters.Add("PropertyAdapter", this);

        IList objects = new List<IVarLine>
        {
          this.Line
        };

        // Without a table, no command runs, the underlying objects are not updated and no event is
        // raised.
        if (this.Line.Table != null)
        {
          ICommand command = ((VatService)this.Line.Table.Service).CommandProcessor.CreateCommand("Common.SetProperty", objects, parameters);
          // When the processor creates no command, the underlying objects are still applied and
          // the change event still fires.
          if (command != null)
          {
            command.CommandTarget = ((IServiceProvider)this.Line.Table.Service).GetService(typeof(ICommandTarget)) as ICommandTarget;
            ((VatService)this.Line.Table.Service).CommandProcessor.Execute(command);
          }

          this.Line.ApplyUnderlayingObjects();
          this.FirePropertyChangedEvent();
        }
      }
    }

    public virtual TypeConverter TypeConverter
    {
      get
      {
        return TypeDescriptor.GetConverter(this.PropertyType);
      }
    }

    /// <summary>
    /// Returns the object this property belongs to.
    /// </summary>
    public object PropertyOwner
    {
      get
      {
        return this.Line;
      }
    }

    public virtual Type PropertyType
    {
      get
      {
        return typeof(string);
      }
    }

    /// <summary>
    /// This method determines whether the property returned is browsable.
    /// </summary>
    /// <value>
    /// true: This property is browsable by the user. 
    /// false: This property should not be shown to the user.
    /// </value>
    public bool Browsable
    {
      get
      {
        return (true);
      }
    }

    public string PropertyName
    {
      get
      {
        // Builds a name such as "<VarLine full name>.Value"; IsInputValueSupported compares
        // against the constants built this way.
        return typeof(VarLine).FullName + "." + this.AttributeId;
      }
    }

    /// <summary>
    /// This method determines whether the property returned is enabled.
    /// </summary>
    /// <value>
    /// true: This property is enabled by the user. 
    /// false: This property should not be touched by the user.
    /// </value>
    public virtual bool Enable
    {
      get
      {
        return (true);
      }
    }

    /// <summary>
    /// Raised when the property value has changed.
    /// </summary>
    public virtual event EventHandler<PropertyAdapterUpdateEventArgs> PropertyChanged;

    /// <summary>
    /// Indicates that the underlying IVarLinePropertyAdapter implementation has attached an event
    /// handler on the PropertyChanged event.
    /// </summary>
    protected internal bool HasSomeoneSignedInForPropertyChanged
    {
      get
      {
        return this.PropertyChanged != null;
      }
    }
    #endregion Virtual VatTableRelayAdapterBase Implementations

    #region Private Methods

    /// <summary>
    /// Set the property value without invoking a command and firing the property changed event.
    /// </summary>
    public void SetValueWithoutCommand(object value)
    {
      // Unlike the command path, this writes the attribute directly: no undo entry and no change
      // event, only the error cache is invalidated. A null value is ignored.
      if (this.ReadOnly)
      {
        return;
      }
      if (value == null)
      {
        return;
      }
      this.m_ErrorInfoValid = false;

      ((IDomainGridObject)this.Line.LineView).SetStringAttribute(this.AttributeId, value.ToString());
    }

    /// <summary>
    /// Reevaluate the ErrorInfo.
    /// </summary>
    public IVatErrorInfo ErrorInfo
    {
      get
      {
        // Every read revalidates lazily if the cache was invalidated since the last read.
        this.ReValidate();
        return this.m_ErrorInfo;
      }
    }

    /// <summary>
    /// Get service specified by given type.
    /// </summary>
    /// <param name="serviceType">the service type</param>
    /// <returns></returns>
    public virtual object GetService(Type serviceType)
    {
      if (serviceType == typeof(IPropertyAdapter))
      {
        return this;
      }

      if (serviceType == typeof(IErrorInfo))
      {
        // A new snapshot is returned on each call, so later changes to the adapter are not
        // reflected in it.
        return new ErrorInfoImplementation(this.ErrorInfo.ErrorState, this.ErrorInfo.ErrorDescription);
      }

      // Otherwise
      if (serviceType == typeof(IPropertyValidateValue))
      {
        return this;
      }

      return (null);
    }

    #endregion Private Methods

    #region IVatRelayAdapterBase Implemetation

    /// <summary>
    /// Validate a value which the user has entered.
    /// </summary>
    /// <param name="inputValue">The value entered by the user.</param>
    /// <param name="typeContext">Provides a descriptor context for type conversion.</param>
    /// <param name="cultureInfo">Provides information about the culture system.</param>
    /// <param name="errorInfo">Saves the property values state and description.</param>
    /// <returns>True if the value entered by the user is valid, 
    /// otherwise false.</returns>
    public bool ValidateValue(object inputValue, ITypeDescriptorContext typeContext, CultureInfo cultureInfo, IErrorInfo errorInfo)
    {
      if (inputValue == null)
      {
        throw new ArgumentNullException(nameof(inputValue));
      }
      if (typeContext == null)
      {
        throw new ArgumentNullException(nameof(typeContext));
      }
      if (cultureInfo == null)
      {
        throw new ArgumentNullException(nameof(cultureInfo));
      }
      if (errorInfo == null)
      {
        throw new ArgumentNullException(nameof(errorInfo));
      }

      // During recovery of the VAT the line and its table may already be deleted,
      // but the FATAL context is not yet destroyed. Since during FATAL recovery the underlying
      // object is not yet deleted a call to here is made which is not valid when there
      // is no VAT anymore.
      if (this.Line == null || this.Line.IsDeletedOrDisposed == true)
      {
        return false;
      }

      if (this.IsInputValueSupported(inputValue) == false)
      {
        errorInfo.ErrorState = ErrorState.Error;
        errorInfo.ErrorDescription = string.Empty;
        return false;
      }

      var valueString = inputValue as string;
      if (valueString != null)
      {
        // Simplistic first containment check: invalid chars are permanently forbidden.
        bool invalid = XmlCharTool.HasInvalidChars(valueString);
        if (invalid)
        {
          errorInfo.ErrorState = ErrorState.Error;
          string errorMsg = MultilingualTextFactory.CreateResourceBased("Msg.Message.InvalidCharacterEntered", typeof(FeedbackVatService)).ToString();
          errorInfo.ErrorDescription = errorMsg;
          return false;
        }
      }

      // Is the passed value same to the current value, return true directly to
      // avoid heavy ValidateCurrentValue() with deep instigations.
      bool isCurrentValue = this.IsCurrentValue(inputValue);
      if (isCurrentValue == true)
      {
        this.ReValidateCurrentValue(errorInfo);
        return true;
      }
      else
      {
        return this.ValidateValueBeforeAssignment(inputValue, typeContext, cultureInfo, errorInfo);
      }
    }


    /// <summary>
    /// Checks the input value structure for format.
    /// </summary>
    /// <param name="inputValue"></param>
    /// <returns></returns>
    protected virtual bool IsInputValueSupported(object inputValue)
    {
      // Assumes the line has a table; a null Table throws NullReferenceException here.
      IVatServiceFunctions vatService = this.Line.Table.Service as IVatServiceFunctions;

      // During Openness import only strings are supported, and some cells are filtered by the
      // static flag below.
      if ((vatService != null) && (vatService.IsOpnsImportmode == true))
      {
        // The opns import does two things with IsInputValueSupported
        // 1. It switches \" to " to be able to store the value
        // 2. It deletes some empty values for top comment and instruction comment
        // this is all good and well for regular tags but ruins address names using the quote chars in address
        // -> the second PLC tag in online symbol table is stored as ""MyTag\""""
        // in this example "=2nd row \=1st character in row, this tag only has one " as usual

        // -> This attempts to not-write the values that are so conflicting, and disable the address column or tagname
        // values depending in what you may be interested in at the time.

        if (inputValue is string)
        {
          switch (this.PropertyName)
          {
            case c_VarLineAddress:
              // Setting the address clears the flag, so the tag name that follows it is accepted
              // without the doubled-quote check.
              VarLinePropertyAdapterBase.s_ReadOnlyPresentInAddress = false;
              return true;
            case c_VarLineTagName:
              string value = inputValue as string;
              // A tag name that follows an address is accepted and only sets the flag again.
              // The flag is static, so it is shared by all adapters and tables.
              if (!VarLinePropertyAdapterBase.s_ReadOnlyPresentInAddress)
              {
                VarLinePropertyAdapterBase.s_ReadOnlyPresentInAddress = true;
                return VarLinePropertyAdapterBase.s_ReadOnlyPresentInAddress;
              }

              if (string.IsNullOrEmpty(value) == false)
              {
                // Example: a value containing "" is rejected; a value with single quotes only is
                // accepted.
                return !value.Contains("\"\"");
              }
              else
              {
                return false;
              }
            default:
              return true;
          }
        }
        return false;
      }
      else
      {
        if (inputValue is string)
        {
          return true;
        }
      }

      return false;
    }

    /// <summary>
    /// Checks if the value entered against the attribute currently is the same.
    /// </summary>
    /// <param name="inputValue"></param>
    /// <returns></returns>
    protected virtual bool IsCurrentValue(object inputValue)
    {
      bool isCurrentValue = false;
      // A non-string input is compared by reference, so a bool that was boxed separately never
      // matches the current value here.
      object currentValue = this.PropertyValue;
      string inputString = inputValue as string;
      if (inputString != null)
      {
        string currentString = currentValue as string;
        if (currentString != null)
        {
          // Preserve casing
          isCurrentValue = string.Equals(inputString, currentString, StringComparison.InvariantCulture);
        }
        else
        {
          isCurrentValue = inputValue == currentValue;
        }
      }
      else
      {
        isCurrentValue = inputValue == currentValue;
      }
      return isCurrentValue;
    }

    /// <summary>
    /// Validates a value before assignment and returns the result directly.
    /// </summary>
    /// <param name="inputValue"></param>
    /// <param name="typeContext"></param>
    /// <param name="cultureInfo"></param>
    /// <param name="errorInfo"></param>
    /// <returns></returns>
    private bool ValidateValueBeforeAssignment(object inputValue, ITypeDescriptorContext typeContext, CultureInfo cultureInfo, IErrorInfo errorInfo)
    {
      IVatErrorInfo error = this.ValidateValueBeforeAssignment(inputValue, typeContext, cultureInfo);
      // Null or NoError counts as valid; otherwise state and description are copied into the
      // caller's errorInfo.
      if ((error != null) && (error.ErrorState != ErrorState.NoError))
      {
        errorInfo.ErrorState = error.ErrorState;
        errorInfo.ErrorDescription = error.ErrorDescription.ToString();
        return false;
      }

      return true;
    }

    /// <summary>
    /// Revalidates the current value and update it to the errorInfo.
    /// </summary>
    /// <param name="errorInfo"></param>
    private void ReValidateCurrentValue(IErrorInfo errorInfo)
    {
      this.ReValidate();
      errorInfo.ErrorState = this.ErrorInfo.ErrorState;
      errorInfo.ErrorDescription = this.ErrorInfo.ErrorDescription.ToString();
    }

    /// <summary>
    /// Does the real ReValidateCurrentValue if it is not valid.
    /// </summary>
    private void ReValidate()
    {
      // Caches the result until FirePropertyChangedEvent, ResetErrorInfoValid or
      // SetValueWithoutCommand clears the flag.
      if (this.m_ErrorInfoValid == false)
      {
        this.m_ErrorInfo = this.ReValidateCurrentValue();
        this.m_ErrorInfoValid = true;
      }
    }
    #endregion IVatRelayAdapterBase Implemetation

    #region Private Fields

    private bool m_ErrorInfoValid;
    private IVatErrorInfo m_ErrorInfo;
    private const string c_VarLineTagName = "Siemens.Simatic.PlcLanguages.VatService.Businesslogic.VarLine.TagName";
    private const string c_VarLineAddress = "Siemens.Simatic.PlcLanguages.VatService.Businesslogic.VarLine.Address";
    // Static flag preset to true for resetting the ReadOnly flag during the Openness symbol table import
    private static bool s_ReadOnlyPresentInAddress = true;
    #endregion Private Fields
  } // end class VarRelayAdapterBase
} // namespace
