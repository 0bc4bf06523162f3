using System;
using System.ComponentModel;
using System.Globalization;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.HwCn.External;
using Siemens.Welrator.Lang.Infrastructure;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.OField;
using Siemens.Welrator.Lang.Model.Debugging;
using Siemens.Welrator.Lang.TagSystem.Internal;
using Siemens.Welrator.Lang.VatService.Businesslogic.StorageHandling;
using Siemens.Welrator.PlcLanguages.PLMemModel.Symbols.Common;
using Siemens.Welrator.PlcLanguages.VatService.Converter;

namespace Siemens.Welrator.PlcLanguages.VatService.Businesslogic.PropertyAdapters.Line
{
  /// <summary>
  /// Map property to type AddressStringConverter
  /// </summary>
  internal sealed class AddressPropertyAdapter : VarLinePropertyAdapterBase
  {
    #region Constants

    /// <summary>
    /// Property id
    /// </summary>
    public override string AttributeId
    {
      get { return "Address"; }
    }

    #endregion

    #region Construction

    /// <summary>
    /// Creates an instance of the <see cref="AddressPropertyAdapter"/> class.
    /// </summary>
    /// <param name="varLine">The var line property is based on.</param>
    /// 
    public AddressPropertyAdapter(IVarLineInternal varLine)
      : base(varLine)
    {
    }

    #endregion

    #region IVarLinePropertyAdapter Members

    /// <summary>
    /// Determines the error state for the given value
    /// </summary>
    /// <param name="strVal">The address of the line</param>
    /// <param name="ident">operand built from address string</param>
    /// <returns>Returns the an <see cref="IVatErrorInfo"/>Information about the error state of the given parameters</returns>
    public override IVatErrorInfo DetermineErrorDescription(string strVal, IIdent ident)
    {
      ErrorState errorState = ErrorState.Ok;
      MultiLanguageString errorDesription = string.Empty;
      long errorStateId = VatAttributeStates.Address.Default;

      // An empty address counts as valid, so blank rows show no error.
      if (string.IsNullOrEmpty(strVal))
      {
        errorState = ErrorState.Ok;
        errorDesription = string.Empty;
      }
      else if (VatValidator.IsSyntaxErrorOperand(strVal, ident))
      {
        // Syntax error
        errorState = ErrorState.Error;
        
        // An out-of-range address is reported separately from a general syntax error, even though
        // both are caught by the syntax check.
        if(VatValidator.AddressIsOutOfRange(ident))
        {
          errorDesription = VatService.GetMultiLanguageString("Tooltip.AddressIsOutOfRange",
                                                              "Siemens.Welrator.Lang.VATViewer.dll",
                                                              "Siemens.Welrator.PlcLanguages.VATViewer.VATViewerView");
          errorStateId = VatAttributeStates.Address.AddressIsOutOfRange;
        }
        else
        {
          // The help reference depends on the table type: modify tables use the watch-table topics
          // and all other tables use the force topics.
          if (Line.Table is VarTableModifyExtension)
          {
            errorDesription = "oh-hlp:CTVAT/26";
          }
          else
          {
            errorDesription = "oh-hlp:CTForce/233";
          }
          errorStateId = VatAttributeStates.Address.SyntaxError;
        }
      }
      else if (VatValidator.IsDataTypeErrorOperand(ident))
      {
        errorState = ErrorState.Error;
        // An instance-DB member without memory of its own gets a dedicated message instead of the
        // general data type mismatch.
        if (VatUtilities.IsMemberWithoutMemoryInDB(ident))
        {
          errorDesription = VatService.GetMultiLanguageString("Tooltip.UnsupportedIDBOperandCannotBeMonitoredOrModified",
                                                              "Siemens.Welrator.Lang.VATViewer.dll",
                                                              "Siemens.Welrator.PlcLanguages.VATViewer.VATViewerView");
          errorStateId = VatAttributeStates.Address.StructOperandOfIDBInOutSectionCannotBeMonitoredOrModified;
        }
        else
        {
          if (Line.Table is VarTableModifyExtension)
          {
            errorDesription = "oh-hlp:CTVAT/30";
          }
          else
          {
            errorDesription = "oh-hlp:CTForce/237";
          }
          errorStateId = VatAttributeStates.Address.DataTypeMismatch;
        }
      }
      return new VatErrorInfo(errorState, errorDesription, errorStateId);
    }

    /// <summary>
    /// Gets whether the address is readonly.
    /// </summary>
    /// <returns>True if the address cell is readonly.</returns>
    public override bool ReadOnly
    {
      get
      {
        return this.Line.IsReadOnlyAddress;
      }
    }

    #endregion // IVarLinePropertyAdapter Members

    #region Methods

    /// <summary>
    /// No check applied for the address attribute. 
    /// Null is returned witch will lead to adding the line directly without checking and accepting the inputvalue for sure.
    /// </summary>
    /// <param name="inputValue">The new value</param>
    /// <param name="typeContext">the type descriptor context, contains the complete datat the grid needs to process the new value</param>
    /// <param name="cultureInfo">the current culture info</param>
    /// <returns>No check applied</returns>
    protected override IVatErrorInfo ValidateValueBeforeAssignment(
      object inputValue,
      ITypeDescriptorContext typeContext,
      CultureInfo cultureInfo)
    {
      // Returning null means any address is accepted as entered; errors are found later through
      // DetermineErrorDescription.
      return null;
    }

    /// <summary>
    /// Gets the result from <see cref="IVarLinePropertyAdapter.DetermineErrorDescription(string, Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent)"/>
    /// </summary>
    /// <returns><see cref="IVarLinePropertyAdapter.DetermineErrorDescription(string, Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent)"/></returns>
    protected override IVatErrorInfo ReValidateCurrentValue()
    {
      var address = this.Line.Address;

      if (address == null)
      {
        return new VatErrorInfo(ErrorState.Ok, string.Empty, VatAttributeStates.Address.Default);
      }

      // If the line has old data, that stored operand is validated instead of the current address.
      if (this.Line.OldData != null)
      {
        return DetermineErrorDescription(this.Line.OldData.DebugDataAddress.Operand.AbsDispString, this.Line.OldData.DebugDataAddress.Operand);
      }

      return DetermineErrorDescription(address.Address, address.Operand);
    }

    /// <summary>
    /// Returns service objects depending on the passed type.
    /// </summary>
    /// <param name="serviceType">the type</param>
    /// <returns>service object</returns>
    public override object GetService(Type serviceType)
    {
      if (serviceType == typeof(IPromptTextServiceProvider))
      {
        // The prompt receives a delegate, so whether the row is the last empty one is checked each
        // time the grid asks, not only once here.
        return new AddressPropertyAdapterPrompt(this.Line.IsLastEmptyRow);
      }

      return base.GetService(serviceType);
    }
    #endregion
  }
}
