namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
  using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
  using Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling;
  using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
  using Siemens.Welrator.Lang.ValueFormatting;
  using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
  using System;
  using System.Collections.Generic;

  /// <summary>
  /// Provider for the debugger format definitions.
  /// </summary>
  internal class DebugDataAddressFormatDefinitions : IDebugDataAddressFormatDefinitionsInternal
  {
    /// <summary>
    /// Gets the value formatter to be used with this instance.
    /// </summary>
    /// <value>The value formatter.</value>
    public IValueFormatter ValueFormatter
    {
      get;
      private set;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="DebugDataAddressFormatDefinitions" /> class.
    /// </summary>
    /// <param name="valueFormatter">The value formatter to be used with this instance.</param>
    public DebugDataAddressFormatDefinitions(IValueFormatter valueFormatter)
    {
      if (valueFormatter == null)
      {
        throw new ArgumentNullException("valueFormatter");
      }

      this.ValueFormatter = valueFormatter;
    }

    #region IDebugDataAddressFormatDefinitions Member

    /// <summary>
    /// Get the default format for a operand type and operand range.
    /// </summary>
    /// <param name="operandType">Type of the operand.</param>
    /// <param name="operandRange">The operand range.</param>
    /// <returns>Default format.</returns>
    public Format GetDefaultFormat(TypeClass operandType, OperandRange operandRange)
    {
      // The operand range is not used; the default depends only on the type class.
      return this.ValueFormatter.GetDefaultFormat(operandType);
    }

    /// <summary>
    /// Get the default format for a type info and operand range.
    /// </summary>
    /// <param name="typeInfo">Type info.</param>
    /// <param name="operandRange">The operand range.</param>
    /// <returns>Default format.</returns>
    public Format GetDefaultFormat(ISplTypeInfo typeInfo, OperandRange operandRange)
    {
      // The internal interface can resolve a format from the full type info. Otherwise only the
      // type class is used.
      IValueFormatterInternal valueFormatterInternal = this.ValueFormatter as IValueFormatterInternal;
      if (valueFormatterInternal != null)
      {
        return valueFormatterInternal.GetDefaultFormat(typeInfo);
      }
      // typeInfo must be non-null here, since its TypeClass is read.
      return this.GetDefaultFormat(typeInfo.TypeClass, operandRange);
    }

    /// <summary>
    /// Gets the default format flags for a format.
    /// </summary>
    /// <param name="format">Format.</param>
    /// <returns>Default Format Flags.</returns>
    public FormatFlags GetDefaultFormatFlags(Format format)
    {
      // Every format gets the same flags, whatever format is passed.
      return FormatFlags.NoneSpecified;
    }

    /// <summary>
    /// Gets a list of supported formats.
    /// </summary>
    /// <param name="operandType">Operand Type.</param>
    /// <param name="operandRange">The operand range.</param>
    /// <returns>
    /// A list of supported formats.
    /// </returns>
    public IList<Format> GetPossibleFormatList(TypeClass operandType, OperandRange operandRange)
    {
      // A fresh list is returned, so callers may modify it without affecting the formatter.
      return new List<Format>(ValueFormatter.GetPossibleFormats(operandType));
    }
    #endregion IDebugDataAddressFormatDefinitions Member
  }
}
