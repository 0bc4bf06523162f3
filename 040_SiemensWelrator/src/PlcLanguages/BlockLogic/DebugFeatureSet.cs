namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
  using Siemens.Automation.Basics;
  using Siemens.Automation.DomainModel.DOLInternal.Mnemonics;
  using Mnemonic = Siemens.Automation.DomainModel.Mnemonic;
  using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
  using Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling;
  using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
  using Siemens.Welrator.Lang.ValueFormatting;
  using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
  using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
  using System;
  using System.Collections.Generic;

  /// <summary>
  /// Debugger feature set.
  /// </summary>
  internal class DebugFeatureSet : FeatureSetBase, IDebugFeatureSet
  {
    #region Construction and Destruction

    /// <summary>
    /// Initializes a new instance of the <see cref="DebugFeatureSet" /> class.
    /// </summary>
    /// <param name="context">The feature set context.</param>
    public DebugFeatureSet(FeatureSetContext context)
      : base(context)
    {
      // The formatter is loaded once per feature set instance. All format queries below go through
      // it.
      IWorkingContext wokringContext = context.ControllerTarget.Persistence.WorkingContext;
      // Formats are resolved with the UNDEF mnemonic, so they do not depend on a mnemonic setting.
      IValueFormatter valueFormatter = wokringContext.LoadDlc<IValueFormatterFactory>("Siemens.Welrator.Lang.ValueFormatting.ValueFormatter")
        .CreateValueFormatter(Mnemonic.UNDEF);
      this.m_FormatDefinitions = new DebugDataAddressFormatDefinitions(valueFormatter);
      // Breakpoint support reads the target info on each call, so it reflects later context
      // updates.
      this.m_BreakpointSupport = new BreakpointSupport(context);
    }
    #endregion

    #region IDebugFeatureSet related

    /// <summary>
    /// Get the default format for a operand type and operand range.
    /// </summary>
    /// <param name="operandType">Type of the operand.</param>
    /// <param name="operandRange">The operand range.</param>
    /// <returns>Default format.</returns>
    public Format GetDefaultFormat(TypeClass operandType, OperandRange operandRange)
    {
      // The operand range is passed on, but the definitions ignore it.
      return this.m_FormatDefinitions.GetDefaultFormat(operandType, operandRange);
    }

    /// <summary>
    /// Get the default format for a type info and operand range.
    /// </summary>
    /// <param name="typeInfo">Type info.</param>
    /// <param name="operandRange">The operand range.</param>
    /// <returns>Default format.</returns>
    public Format GetDefaultFormat(ISplTypeInfo typeInfo, OperandRange operandRange)
    {
      return this.m_FormatDefinitions.GetDefaultFormat(typeInfo, operandRange);
    }

    /// <summary>
    /// Gets a list of supported formats.
    /// </summary>
    /// <param name="operandType">Operand Type.</param>
    /// <param name="operandRange">The operand range.</param>
    /// <returns>A list of supported formats.</returns>
    public IList<Format> GetPossibleFormatList(TypeClass operandType, OperandRange operandRange)
    {
      return this.m_FormatDefinitions.GetPossibleFormatList(operandType, operandRange);
    }

    /// <summary>
    /// Gets the default format flags for a format.
    /// </summary>
    /// <param name="format">Format.</param>
    /// <returns>Default Format Flags.</returns>
    public FormatFlags GetDefaultFormatFlags(Format format)
    {
      return this.m_FormatDefinitions.GetDefaultFormatFlags(format);
    }

    /// <summary>
    /// Returns whether breakpoints are supported for the current context
    /// </summary>
    /// <returns>true or false</returns>
    public bool AreBreakpointsSupported()
    {
      return this.m_BreakpointSupport.AreBreakpointsSupported();
    }
    #endregion IDebugFeatureSet related

    #region Private Fields
    
    /// <summary>Provider for the debugger format definitions.</summary>
    private readonly DebugDataAddressFormatDefinitions m_FormatDefinitions;

    /// <summary>Breakpoint specific feature set support logic.</summary>
    private readonly BreakpointSupport m_BreakpointSupport;

    #endregion Private Fields
  }
}
