using System.ComponentModel;
using System.Globalization;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Infrastructure;
using Siemens.Welrator.Lang.Model.Debugging;
using Siemens.Welrator.Lang.TagSystem.Internal;
using Siemens.Welrator.PlcLanguages.VatService.Converter;

namespace Siemens.Welrator.PlcLanguages.VatService.Businesslogic.PropertyAdapters.Line
{
  /// <summary>
  /// Controls the editing of the format
  /// </summary>
  internal sealed class FormatPropertyAdapter : VarLinePropertyAdapterBase
  {
    #region Constants

    /// <summary>
    /// Property id
    /// </summary>
    public override string AttributeId
    {
      get { return "Format"; }
    }

    #endregion

    #region Construction

    /// <summary>
    /// Creates an instance of the <see cref="FormatPropertyAdapter"/> class.
    /// </summary>
    /// <param name="varLine">The var line property is based on.</param>
    /// 
    public FormatPropertyAdapter(IVarLineInternal varLine)
      : base(varLine)
    {
    }

    #endregion

    #region IVarLinePropertyAdapter Members

    /// <summary>
    /// This method evaluates whether the value is valid.
    /// </summary>
    /// <param name="strVal">The format info of the line: has no influece on errorState determination</param>
    /// <param name="ident">operand built from address string</param>
    public override IVatErrorInfo DetermineErrorDescription(string strVal, IIdent ident)
    {
      return new VatErrorInfo(ErrorState.Ok, string.Empty, VatAttributeStates.Format.Default);
    }

    /// <summary>
    /// Gets whether editors for this property will be readonly.
    /// </summary>
    public override bool ReadOnly
    {
      get { return this.Line.IsReadOnlyDisplayFormat; }
    }

    /// <summary>
    /// Enable is the inverse of ReadOnly, so a read-only format cell is also shown as disabled.
    /// </summary>
    public override bool Enable
    {
      get
      {
        return this.Line.IsReadOnlyDisplayFormat == false;
      }

    }

    public override TypeConverter TypeConverter
    {
      get
      {
        return this.Line.FormatTypeConverter;
      }
    }
    #endregion // IVarLinePropertyAdapter Members

    #region Methods

    /// <summary>
    /// Retrieves the information needed to convert the given new <paramref name="inputValue"/>
    /// to a valid <see cref="DisplayFormat"/> value that can be handled by
    /// <see cref="FormatPropertyAdapter"/>.
    /// </summary>
    /// <remarks>
    /// For a <see cref="DisplayFormat"/> the following mappings are necessary:
    /// List of values of the format object (enumeration members):
    ///  to (<see cref="System.Windows.Forms.DataGridView"/>) DataGridView-supported object list
    ///     (<see cref="string"/>): A string list is expec of values of the display format object
    ///     is possible in the format cell object.
    /// List of values of <see cref="string"/> to
    /// List of values of the format object (enumeration members):
    /// <see cref="string"/> to <see cref="DisplayFormat"/> (this method converts to this type).
    /// </remarks>
    /// <param name="inputValue">The new value which can be
    /// <list type="bool">
    /// <item>
    /// <description>
    /// of type <see cref="DisplayFormat"/>.
    /// </description>
    /// </item>
    /// <item>
    /// <description>
    /// of type <see cref="string"/>.
    /// </description>
    /// </item>
    /// </list>
    /// </param>
    /// <param name="typeContext">The context object</param>
    /// <param name="cultureInfo">Containing the localization information of the display format object.</param>
    /// <returns>
    /// Information about the error state of the converted display format value.
    /// </returns>
    protected override IVatErrorInfo ValidateValueBeforeAssignment(object inputValue, ITypeDescriptorContext typeContext, CultureInfo cultureInfo)
    {
      // if input value is from a type not convertible to the target type, set it to not ok.
      if (!TypeConverter.CanConvertFrom(typeContext, inputValue.GetType()))
      {
        return new VatErrorInfo(ErrorState.Error, string.Empty, 0);
      }

      // This cast requires the line's format converter to be a VatFormatTypeConverter, or an
      // InvalidCastException is thrown.
      var vatConverter = ((VatFormatTypeConverter)TypeConverter).FormatConversionHelper;

      string result = string.Empty;

      // If input value is from the type "MultiLanguageString", convert it to the vat format
      if (inputValue.GetType() == typeof(MultiLanguageString))
      {
        result = vatConverter.ConvertFromMultiLangugeString((MultiLanguageString)inputValue) as string;
      }
      else
      {
        string strVal = inputValue as string;
        if (strVal != null)
        {
          result  = vatConverter.ConvertFromString(strVal) as string;
        }
      }

      var errorState = ErrorState.Ok;
      // A conversion that produces null or empty text, or an input that is neither a string nor a
      // MultiLanguageString, is reported as an error.
      if (string.IsNullOrEmpty(result))
      {
        errorState = ErrorState.Error;
      }

      return new VatErrorInfo(errorState, string.Empty, 0);
    }

    /// <summary>
    /// Gets the result from <see cref="Line.Format"/>
    /// </summary>
    /// <returns><see cref="Line.Format"/></returns>
    protected override IVatErrorInfo ReValidateCurrentValue()
    {
      // Revalidation always yields Ok, because DetermineErrorDescription does not look at the
      // format.
      return DetermineErrorDescription(this.Line.DefaultFormat.ToString(), null);
    }

    #endregion
  }
}
