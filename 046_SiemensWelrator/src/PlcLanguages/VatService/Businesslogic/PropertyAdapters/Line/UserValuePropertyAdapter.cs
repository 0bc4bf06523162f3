namespace Siemens.Welrator.PlcLanguages.VatService.Businesslogic.PropertyAdapters.Line
{
  // System
  using System;

  // Siemens
  using Siemens.Automation.Basics;
  using Siemens.Automation.Basics.DataBinding;
  using Siemens.Automation.DomainServices;
  using Siemens.Automation.ObjectFrame;
  using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
  using Siemens.Welrator.Lang.Model.AddrManager;
  using Siemens.Welrator.Lang.Model.Common;
  using Siemens.Welrator.Lang.Model.Debugging;
  using Siemens.Welrator.Lang.Model.DebugPlatform;
  using Siemens.Welrator.Lang.Model.Debugging.DisplayFormats;
  using Siemens.Welrator.Lang.VatService.Businesslogic.FitForJob;
  using Siemens.Welrator.PlcLanguages.VatService.Resource;
  using VatService = Siemens.Welrator.PlcLanguages.VatService.VatService;

  /// <summary>
  /// Implements the property adapter for the Value attribute of the line. It validates
  /// the syntax of the value. Reads the value from the underlying object and also
  /// updates it.
  /// </summary>
  internal sealed class UserValuePropertyAdapter : VarLinePropertyAdapterBase
  {
    #region Properties

    public override string AttributeId
    {
      get { return "Value"; }
    }

    #endregion Properties

    #region Construction and Destruction

    /// <summary>
    /// Constructor of the class UserValuePropertyAdapter
    /// </summary>
    /// <param name="varLine"> The corresponding var line</param>
    public UserValuePropertyAdapter(IVarLineInternal varLine) :
      base(varLine)
    {
    }
    #endregion Construction and Destruction

    #region Public Methods

    /// <summary>
    /// This method returns dependening on the ident and the special properties of the
    /// address an error description string or null if the ident is valid for the address.
    /// </summary>
    /// <param name="strVal"></param>
    /// <param name="ident"></param>
    /// <returns>The object containing the error description.</returns>
    public override IVatErrorInfo DetermineErrorDescription(
      string strVal,
      IIdent ident)
    {
      // All checks start from "no error"; the first matching branch below replaces these three
      // values, and if none matches they are returned unchanged.
      ErrorState errorState = ErrorState.NoError;
      MultiLanguageString errorDesc = string.Empty; // No error
      long errorAttributeId = VatAttributeStates.Value.None;


      // While the line still holds old data for a pending modify job with an input value,
      // validation is skipped so that a queued operation is not flagged by a transient internal
      // state.
      if ((Line.OldData != null) && (Line.OldData.DebugDataAddress != null)
        && (Line.OldData.DebugDataAddress.Operand != null && Line.OldData.IsInModifyJob)
        && ((Line.OldData.ModifyDebugValue != null) && (Line.OldData.ModifyDebugValue.InputValue != null)))
      {
        // now we should not return any errors as we are in a queue operation and the internal state
        // is not relevant
        return new VatErrorInfo(errorState, errorDesc, errorAttributeId);
      }
      // Without an IVarAddressInternal address none of the following checks can run, so the value
      // is reported as valid.
      var evtaLinddress = Line.Address as IVarAddressInternal;
      if (evtaLinddress == null)
      {
        // in none SIMATIC7 projects the address is not set
        return new VatErrorInfo(errorState, errorDesc, errorAttributeId);
      }

      string strOperand = Line.OperandAddress;
      IIdent addrOperand = evtaLinddress.Operand;

      // The order of the branches matters: only the first failing check is reported, so an empty
      // value hides every operand, type and range problem.
      if (string.IsNullOrEmpty(strVal))
      {
        errorState = ErrorState.NoError;
        errorDesc = string.Empty;
      }
      else if (VatValidator.IsSyntaxErrorConstant(strVal, ident))
      {
        errorState = ErrorState.Error;
        // Modify tables and force tables use separate help topics for the same kind of error; this
        // pattern repeats in every error branch below.
        if (this.Line.Table is VarTableModifyExtension)
        {
          errorDesc = "oh-hlp:CTVAT/28";
        }
        else
        {
          errorDesc = "oh-hlp:CTForce/235";
        }
        errorAttributeId = VatAttributeStates.Value.SyntaxError;
      }
      else if (string.IsNullOrEmpty(strOperand) && (addrOperand == null))
      {
        errorState = ErrorState.NoError;
        errorDesc = string.Empty;
      }
      else if (VatValidator.IsSyntaxErrorOperand(strOperand, addrOperand))
      {
        errorState = ErrorState.Error;
        if (this.Line.Table is VarTableModifyExtension)
        {
          errorDesc = "oh-hlp:CTVAT/28";
        }
        else
        {
          errorDesc = "oh-hlp:CTForce/235";
        }
        errorAttributeId = VatAttributeStates.Value.SyntaxError;
      }
      else if (VatValidator.IsDataTypeErrorOperand(addrOperand))
      {
        errorState = ErrorState.Error;
        if (this.Line.Table is VarTableModifyExtension)
        {
          errorDesc = "oh-hlp:CTVAT/30";
        }
        else
        {
          errorDesc = "oh-hlp:CTForce/237";
        }
        errorAttributeId = VatAttributeStates.Value.DataTypeMismatch;
      }
      else if ((this.Line.ModifyValue != null) && (false == this.Line.CanModifyAddress())
        && (((IIsFitForJobHandling)evtaLinddress).IsFitFor(VatJob.Modify) == CounterArgument.PublicDataBlock))
      {
        // Does not fit for modify if the given address is a public data block and the DB is not compiled
        errorState = ErrorState.NoError;
        errorDesc = VatService.GetMultiLanguageString("Tooltip.DBNotCompiledNotModifyable", "Siemens.Simatic.Lang.VATViewer.dll", "Siemens.Simatic.PlcLanguages.VATViewer.VATViewerView");
        // The numeric attribute ids here and in the next branch are used as they stand and are not
        // taken from VatAttributeStates.
        errorAttributeId = 1007L;
      }
      else if ((this.Line.ModifyValue != null) && (false == this.Line.CanModifyAddress())
        && (((IIsFitForJobHandling)evtaLinddress).IsFitFor(VatJob.Modify) == CounterArgument.PQAddress))
      {
        // Does not fit for modify if the given address is a P address and process modus is stop.
        errorState = ErrorState.NoError;
        errorDesc = VatService.GetMultiLanguageString("Tooltip.ProcessModeCannotModifyPQ", "Siemens.Simatic.Lang.VATViewer.dll", "Siemens.Simatic.PlcLanguages.VATViewer.VATViewerView");
        errorAttributeId = 1009L;
      }
      else if (this.IsRangeError(evtaLinddress, (IConstant)ident))
      {
        errorState = ErrorState.Error;
        if (this.Line.Table is VarTableModifyExtension)
        {
          errorDesc = "oh-hlp:CTVAT/29";
        }
        else
        {
          errorDesc = "oh-hlp:CTForce/236";
        }
        errorAttributeId = VatAttributeStates.Value.RangeError;
      }
      else if (IsNvtMismatchError(evtaLinddress))
      {
        errorState = ErrorState.Error;
        if (this.Line.Table is VarTableModifyExtension)
        {
          errorDesc = "oh-hlp:CTVAT/28";
        }
        else
        {
          errorDesc = "oh-hlp:CTForce/235";
        }
        errorAttributeId = VatAttributeStates.Value.SyntaxError;
      }
      else if (ConstantTypeDoesNotMatchDisplayFormat(evtaLinddress))
      {
        errorState = ErrorState.Error;
        if (this.Line.Table is VarTableModifyExtension)
        {
          errorDesc = "oh-hlp:CTVAT/28";
        }
        else
        {
          errorDesc = "oh-hlp:CTForce/235";
        }
        errorAttributeId = VatAttributeStates.Value.SyntaxError;
      }

      return new VatErrorInfo(errorState, errorDesc, errorAttributeId);
    }

    /// <summary>
    /// Determine if all values in variable reference/value fit to the Nvt.
    /// </summary>
    /// <param name="address">Address to check.</param>
    /// <returns>true, if a constant value does not fit to the NVT.</returns>
    private bool IsNvtMismatchError(IVarAddress address)
    {
      IVarValue var = address.Line.ModifyValue;
      return var == null ? false : !((VarValue)var).ConstantNvtMatchesAddressNvt();
    }

    /// <summary>
    /// Determine if any value in variable reference/value file does not match the display format.
    /// </summary>
    /// <param name="address">Address to check.</param>
    /// <returns>true, if a value does not match the display format.</returns>
    private bool ConstantTypeDoesNotMatchDisplayFormat(IVarAddress address)
    {
      IVarValue var = address.Line.ModifyValue;
      return var == null ? false : !((VarValue)var).ConstantTypeMatchesDisplayFormat();
    }

    /// <summary>
    /// This method checks if the given ident is within the range.
    /// </summary>
    /// <param name="address"> The address to be checked</param>
    /// <param name="constant"> The constant to be checked</param>
    /// <returns> returns true if the value is not in the range else false</returns>
    private bool IsRangeError(IVarAddress address, IConstant constant)
    {
      VatDevice device = (VatDevice)address.Line.Table.Device;
      var var = address.Line.ModifyValue ?? address.Line.ForceValue;
      // The check runs against the controller target of the line's device, which is expected to be
      // a VatDevice.
      return !VatValidator.ConstantFitsOperandRange(device.ControllerTarget, address.Line.Table.Service.DebugService, address.Operand, constant, var.Format);
    }
    #endregion Public Methods

    #region Private Methods

    /// <summary>
    /// Returns whether the force value (in force tables) or else the modify value
    /// of the line is read only.
    /// </summary>
    public override bool ReadOnly
    {
      get
      {
        bool readOnly;

        // return the force value read only state for force tables else the modify value read only state
        if (this.Line.Table is VarTableForceExtension)
        {
          readOnly = this.Line.IsReadOnlyForceValue;
        }
        else
        {
          readOnly = this.Line.IsReadOnlyModifyValue;
        }

        return readOnly;
      }
    }

    /// <summary>
    /// No validation is done before the value is assigned.
    /// </summary>
    /// <param name="inputValue"> The value entered by the User</param>
    /// <param name="typeContext">Provides a descriptor context for a type conversion</param>
    /// <param name="cultureInfo">Provides information about the culture system</param>
    /// <returns> always null</returns>
    protected override IVatErrorInfo ValidateValueBeforeAssignment(object inputValue, System.ComponentModel.ITypeDescriptorContext typeContext, System.Globalization.CultureInfo cultureInfo)
    {
      return null;
    }

    /// <summary>
    /// This method sets the value read from the VarValue object stored
    /// in either the ForceValue or ModifyValue properties of the address
    /// </summary>
    public override object PropertyValue
    {
      get
      {
        return base.PropertyValue;
      }

      set
      {
        // Passing true makes the command run even when the new value equals the current one, so
        // re-entering the same text still goes through the command.
        this.SetPropertyValueByCommand(value, true);
      }
    } // gets or sets the property value  

    /// <summary>
    /// This method validates the error information for the current modify or force value
    /// of the line.
    /// </summary>
    /// <returns>VarErrorInfo object containing the details of the error information</returns>
    protected override IVatErrorInfo ReValidateCurrentValue()
    {
      IVarAddress address = Line.Address;

      if (address == null)
      {
        // in none SIMATIC7 projects the address is not set
        return new VatErrorInfo(ErrorState.NoError, string.Empty, this.GetDefaultAttributeId());
      }

      // The modify value takes precedence over the force value. With neither set there is nothing
      // to validate.
      IVarValueInternal sourceValue = (this.Line.ModifyValue ?? this.Line.ForceValue) as IVarValueInternal;
      if (sourceValue == null)
      {
        // no modify or force value is set
        return new VatErrorInfo(ErrorState.NoError, string.Empty, this.GetDefaultAttributeId());
      }

      // called during recovery after the controller has been removed
      if ((this.Line.OldData != null) && (this.Line.OldData.ModifyDebugValue != null))
      {
        string modifyValueString = this.Line.OldData.ModifyValue;
        IConstant modifyValue = this.Line.OldData.ModifyDebugValue.InputValue;
        return this.DetermineErrorDescription(modifyValueString, modifyValue);
      }
      else
      {
        return this.DetermineErrorDescription(sourceValue.Storage.InputString, sourceValue.Constant);
      }

    }

    /// <summary>
    /// Get the default attribute id for force or modify value.
    /// </summary>
    /// <returns>Attribute id.</returns>
    private long GetDefaultAttributeId()
    {
      // Force tables get the force-value default id; every other table gets the fixed id 22000.
      if (this.Line.Table is IForceTable)
      {
        return VatAttributeStates.ForceValue.Default;
      }
      return 22000L;
    }
    #endregion
  } // class UserValuePropertyAdapter
} // namespace
