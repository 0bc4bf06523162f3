namespace Siemens.Welrator.PlcLanguages.VatService.Businesslogic.PropertyAdapters.Line
{
  // System
  using System;
  using System.ComponentModel;

  // Siemens
  using Siemens.Automation.Basics.DataBinding;
  using Siemens.Automation.DomainServices;
  using Siemens.Welrator.Lang.VatService.Businesslogic.FitForJob;

  /// <summary>
  /// A common base class for ModifyValueCheckBoxPropertyAdapter and ForceValueCheckBoxPropertyAdapter classes.
  /// </summary>
  internal abstract class ValueCheckBoxPropertyAdapterBase : VarLinePropertyAdapterBase
  {
    #region Construction and Destruction

    /// <summary>
    /// Constructor of the class ValueCheckBoxPropertyAdapterBase
    /// </summary>
    /// <param name="varLine">The corresponding var line</param>
    protected ValueCheckBoxPropertyAdapterBase(IVarLineInternal varLine) :
      base(varLine)
    {
    }
    #endregion Construction and Destruction

    #region Protected Methods

    /// <summary>
    /// Get the default attribute id of the check box.
    /// </summary>
    /// <returns>Attribute id.</returns>
    protected internal abstract long GetDefaultAttributeId();

    /// <summary>
    /// Get the adapters current property value or the defined default.
    /// </summary>
    /// <value>The property value.</value>
    public override object PropertyValue
    {
      get
      {
        // Returns the raw attribute object, not the string that the base class returns, so the
        // value can be a bool.
        return ((IDomainGridObject)this.Line.LineView).GetAttribute(this.AttributeId);
      }

      set
      {
        // Cannot use a base call 'base.PropertyValue' for a setter.
        // So we have to keep the challenging logic in each class
        this.SetPropertyValueByCommand(value);
      }
    }

    /// <summary>
    /// Get the boolean converter to convert the check box.
    /// </summary>
    /// <value>The type converter.</value>
    public override TypeConverter TypeConverter
    {
      get
      {
        return new BooleanConverter();
      }
    }

    /// <summary>
    /// Get the property type (bool).
    /// </summary>
    /// <value>The type of the property.</value>
    public override Type PropertyType
    {
      get
      {
        return typeof(bool);
      }
    }

    /// <summary>
    /// Check if the value entered is of string or boolean type.
    /// </summary>
    /// <param name="inputValue">value as input</param>
    /// <returns>true if the input value is supported else false</returns>
    protected override bool IsInputValueSupported(object inputValue)
    {
      string content = inputValue as string;
      if (content != null)
      {
        if ((content.Equals("true", StringComparison.InvariantCultureIgnoreCase)) ||
            (content.Equals("false", StringComparison.InvariantCultureIgnoreCase)))
        {
          return true;
        }
      }
      else if (inputValue is bool)
      {
        return true;
      }
      return false;
    }

    /// <summary>
    /// Check if the value entered is treated as the current value.
    /// </summary>
    /// <param name="inputValue">value entered</param>
    /// <returns>true if the entered value is a boolean or a boolean string</returns>
    protected override bool IsCurrentValue(object inputValue)
    {
      if (inputValue == null)
      {
        throw new ArgumentNullException(nameof(inputValue));
      }

      string s = inputValue as string;
      if (s != null)
      {
        if (s.Equals("true", StringComparison.InvariantCultureIgnoreCase))
        {
          inputValue = true;
        }
        else if (s.Equals("false", StringComparison.InvariantCultureIgnoreCase))
        {
          inputValue = false;
        }
        else
        {
          return false;
        }
      }

      // Every boolean input is treated as the current value.
      bool value = (bool)inputValue;
      return value == (bool)inputValue;
    }

    /// <summary>
    /// This method ensures that the entered value is of type boolean and false else
    /// an IVarErrorInfo object providing the details of the error created is returned
    /// </summary>
    /// <param name="inputValue"> The value entered by the User</param>
    /// <param name="typeContext">Provides a descriptor context for a type conversion</param>
    /// <param name="cultureInfo">Provides information about the culture system</param>
    /// <returns> IVerErrorInfo object else null</returns>
    protected override IVatErrorInfo ValidateValueBeforeAssignment(object inputValue, ITypeDescriptorContext typeContext, System.Globalization.CultureInfo cultureInfo)
    {
      // Only an actual bool passes; a "true" string reaching this point is rejected. inputValue
      // must not be null.
      if (inputValue.GetType() != typeof(bool))
      {
        return new VatErrorInfo(ErrorState.Error, string.Empty, this.GetDefaultAttributeId());
      }
      return new VatErrorInfo(ErrorState.NoError, string.Empty, this.GetDefaultAttributeId());
    }

    /// <summary>
    /// return the VarErrorInfo object events when the ErrorInfo is retrieved
    /// Errorstate of this adapter will always be None
    /// </summary>
    /// <returns></returns>
    protected override IVatErrorInfo ReValidateCurrentValue()
    {
      // The check box has no text to check, so it is validated with an empty string and no ident.
      return this.DetermineErrorDescription(string.Empty, null);
    }

    #endregion
  }
} // namespace
