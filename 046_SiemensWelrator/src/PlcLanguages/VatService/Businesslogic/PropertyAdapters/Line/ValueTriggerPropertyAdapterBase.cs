namespace Siemens.Welrator.PlcLanguages.VatService.Businesslogic.PropertyAdapters.Line
{
  using Siemens.Automation.Basics.DataBinding;
  using Siemens.Welrator.PlcLanguages.VatService.Converter;
  using Siemens.Automation.Basics;

  /// <summary>
  /// A common base class for MonitorTriggerPropertyAdapter and ModifyTriggerPropertyAdapter classes.
  /// </summary>
  internal abstract class ValueTriggerPropertyAdapterBase : VarLinePropertyAdapterBase
  {
    #region Construction and Destruction

    /// <summary>
    /// Constructor of the class ValueTriggerPropertyAdapterBase
    /// </summary>
    /// <param name="varLine">varLine The corresponding var line</param>
    protected ValueTriggerPropertyAdapterBase(IVarLineInternal varLine) :
      base(varLine)
    {
      // The converter is created once per adapter and bound to the table of the line; the Table
      // must be available at construction.
      this.m_TriggerTypeConverter = new VatTriggerTypeConverter(this.Line.Table);
    }
    #endregion Construction and Destruction

    #region Public Methods


    /// <summary>
    /// This method returns dependening on the ident and the special properties of the
    /// address an error description string or null if the ident is valid for the address.
    /// In MonitorTriggerPropertyAdapter and ModifyTriggerPropertyAdapter the attribute is
    /// read only hence error state is False
    /// </summary>
    /// <param name="strVal"></param>
    /// <param name="ident"></param>
    /// <returns>Error description string or null if there is no error</returns>
    public override IVatErrorInfo DetermineErrorDescription(
      string strVal,
      Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent ident)
    {

      ErrorState errorState = ErrorState.NoError;
      MultiLanguageString errorDesc = string.Empty;
      long errorAttributeId = this.GetDefaultAttributeId();

      return new VatErrorInfo(errorState, errorDesc, errorAttributeId);
    }

    #endregion Public Methods

    #region Protected Methods

    /// <summary>
    /// Get the default attribute id of the trigger.
    /// </summary>
    /// <returns>Attribute id.</returns>
    protected internal abstract long GetDefaultAttributeId();

    /// <summary>
    /// Get ModifyTrigger/MonitorTrigger type converter.
    /// </summary>
    /// <value>The type converter.</value>
    public override System.ComponentModel.TypeConverter TypeConverter
    {
      get
      {
        return this.m_TriggerTypeConverter;
      }
    }

    /// <summary>
    /// This method ensures that the entered value is of type string else
    /// an VarErrorInfo object providing the details of the error created is returned
    /// </summary>
    /// <param name="inputValue"> The value entered by the User</param>
    /// <param name="typeContext">Provides a descriptor context for a type conversion</param>
    /// <param name="cultureInfo">Provides information about the culture system</param>
    /// <returns>VarErrorInfo object else null</returns>
    protected override IVatErrorInfo ValidateValueBeforeAssignment(object inputValue, System.ComponentModel.ITypeDescriptorContext typeContext, System.Globalization.CultureInfo cultureInfo)
    {
      // Rejects any input type the trigger converter cannot convert from. inputValue must not be
      // null.
      if (!this.TypeConverter.CanConvertFrom(typeContext, inputValue.GetType()))
      {
        return new VatErrorInfo(ErrorState.Error, string.Empty, this.GetDefaultAttributeId());
      }

      VatTriggerConversionHelper conversionHelper = ((VatTriggerTypeConverter)this.TypeConverter).TriggerConversionHelper;
      string abbreviation = string.Empty;
      // An exact MultiLanguageString type match is tested before string; any other convertible
      // type leaves the abbreviation empty and is rejected.
      if (inputValue.GetType() == typeof(MultiLanguageString))
      {
        abbreviation = conversionHelper.ConvertFromMultiLangugeString((MultiLanguageString)inputValue) as string;
      }
      else if (inputValue is string)
      {
        abbreviation = conversionHelper.ConvertFromString((string)inputValue) as string;
      }

      // An input that does not map to a trigger abbreviation is an error.
      if (string.IsNullOrEmpty(abbreviation))
      {
        return new VatErrorInfo(ErrorState.Error, string.Empty, this.GetDefaultAttributeId());
      }

      return new VatErrorInfo(ErrorState.NoError, string.Empty, this.GetDefaultAttributeId());
    }

    /// <summary>
    /// Get the validation result as the varible PropertyValue is a empty string.
    /// </summary>
    /// <returns>a error state NoError</returns>
    protected override IVatErrorInfo ReValidateCurrentValue()
    {
      return this.DetermineErrorDescription(this.PropertyValue as string, null);
    }
    #endregion Protected Methods

    #region Fields

    private readonly VatTriggerTypeConverter m_TriggerTypeConverter;
    #endregion Fields
  }
}
