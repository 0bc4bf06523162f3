using System.ComponentModel;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.Documents.DocumentService;
using Siemens.Welrator.Lang.ExternalObjectInterfaces.Definitions.IdentManager.Values;
using Siemens.Welrator.Lang.Infrastructure;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.OField;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.OInstruction;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.OTypes;
using Siemens.Welrator.Lang.Model.Debugging;
using Siemens.Welrator.Lang.TagSystem.Internal;
using Siemens.Welrator.Lang.VatService.Businesslogic.FitForJob;
using Siemens.Welrator.Lang.VatService.Businesslogic.StorageHandling;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.PlcLanguages.VatService.Converter;
using Siemens.Welrator.PlcLanguages.VatService.Jobs;

namespace Siemens.Welrator.PlcLanguages.VatService.Businesslogic.PropertyAdapters.Line
{
  /// <summary>
  /// Controls the editing of the forcevalue
  /// </summary>
  internal sealed class ForceValueCheckBoxPropertyAdapter : ValueCheckBoxPropertyAdapterBase
  {
    #region Constants

    /// <summary>
    /// Property id
    /// </summary>
    public override string AttributeId
    {
      get { return "ForceValueCheckBox"; }
    }

    #endregion

    #region Construction

    /// <summary>
    /// Creates an instance of the <see cref="ForceValueCheckBoxPropertyAdapter"/> class.
    /// </summary>
    /// <param name="varLine">The var line property is based on.</param>
    /// 
    public ForceValueCheckBoxPropertyAdapter(IVarLineInternal varLine)
      : base(varLine)
    {
    }

    #endregion

    #region IVarLinePropertyAdapter Members

    /// <summary>
    /// Determines the error state for the given value
    /// </summary>
    /// <param name="strVal">TheForceValueCheckBox of the line. This parameter is ignored as it is never assigned from outside.</param>
    /// <param name="ident">operand built from address string</param>
    /// <returns>Returns the an <see cref="IVatErrorInfo"/>Information about the error state of the given parameters</returns>
    public override IVatErrorInfo DetermineErrorDescription(string strVal, IIdent ident)
    {
      ErrorState errorState = ErrorState.Ok;
      MultiLanguageString errorDesription = string.Empty;
      long errorStateId = VatAttributeStates.ForceValue.Default;

      IVarAddressInternal address = this.Line.Address as IVarAddressInternal;
      if (address == null)
      {
        return new VatErrorInfo(errorState, errorDesription, errorStateId);
      }

      VarValue vatForceValue = this.Line.ForceValue as VarValue;
      if (vatForceValue == null)
      {
        return new VatErrorInfo(errorState, errorDesription, errorStateId);
      }

      // Only a value that is checked by the user but not yet part of a force job is examined;
      // everything else stays Ok.
      if (vatForceValue.Checked && !vatForceValue.CheckedForJob)
      {
        if (!this.Line.CanForceAddress())
        {
          // When the address cannot be forced, specific causes are checked in order: unsupported
          // operands on the AS400, then failsafe outputs, then a generic user-intention error.
          if (address.IsProcessImageInputOnAs400 || address.IsProcessImageOutputOnAs400 || address.IsMemoryOperandOnAs400)
          {
            errorState = ErrorState.Error;
            errorDesription = VatService.GetMultiLanguageString("Tooltip.PLC400InvalidForceOperand",
                                                                "Siemens.Welrator.Lang.VATViewer.dll",
                                                                "Siemens.Welrator.PlcLanguages.VATViewer.VATViewerView");
            errorStateId = VatAttributeStates.ForceValue.PLC400InvalidForceOperand;
          }
          else if (CounterArgument.FailsafePAOutputNotAllowed == ((IIsFitForJobHandling)address).IsFitFor(VatJob.Force)
            || CounterArgument.FailsafeMOutputNotAllowed == ((IIsFitForJobHandling)address).IsFitFor(VatJob.Force))
          {
            errorState = ErrorState.Error;
            errorDesription = VatService.GetMultiLanguageString("Tooltip.FailsafeAddressCannotBeForced",
                                                       "Siemens.Welrator.Lang.VATViewer.dll",
                                                       "Siemens.Welrator.PlcLanguages.VATViewer.VATViewerView");
            errorStateId = VatAttributeStates.ForceValue.ForceValueCheckBoxStateNotCheckedFailsafeAddressCannotBeForced;
          }
          else
          {
            errorState = ErrorState.Error;
            errorDesription = "oh-hlp:CTForce/229";
            errorStateId = VatAttributeStates.ForceValue.ForceValueCheckBoxStateNotCheckedErrorUserIntention;
          }
        }
        else
        {
          if (vatForceValue.AppendJobResult != AppendJobResult.Success)
          {
            // Job append results other than the two collision or size cases leave the state Ok.
            switch (vatForceValue.AppendJobResult)
            {
              case AppendJobResult.InvalidLinesInCollection:
                errorState = ErrorState.Error;
                errorDesription = "oh-hlp:CTForce/217";
                errorStateId = VatAttributeStates.ForceValue.ForceValueCheckBoxStateForcePduSize;
                break;

              case AppendJobResult.InvalidLinesInAlreadyCreatedCollection:
                errorState = ErrorState.Error;
                errorDesription = "oh-hlp:CTForce/214";
                errorStateId = VatAttributeStates.ForceValue.ForceValueCheckBoxStateNotCheckedErrorCollision;
                break;

              default:
                break;
            }
          }
          // If not fit due to another error like syntax error or different data types, show different message inside forcestatuscolumn than generic error message "Error interference: check settings"
          else if (!address.IsValid)
          {
            string operandAddress = this.Line.OperandAddress;
            IIdent operand = address.Operand;
            if (VatValidator.IsSyntaxErrorOperand(operandAddress, operand) || VatValidator.IsDataTypeErrorOperand(address.Operand))
            {
              errorState = ErrorState.Error;
              errorDesription = VatService.GetMultiLanguageString("Tooltip.ForceValueCheckBoxStateNotCheckedDatatypeMismatch", "Siemens.Welrator.Lang.VATViewer.dll", "Siemens.Welrator.PlcLanguages.VATViewer.VATViewerView");
              errorStateId = VatAttributeStates.ForceValue.ForceValueCheckBoxStateNotCheckedDataTypeMismatch;
            }
          }
          // check whether value is fit
          else if (!vatForceValue.IsFit)
          {
            errorState = ErrorState.Error;
            errorDesription = VatService.GetMultiLanguageString("Tooltip.ForceValueCheckBoxStateNotCheckedErrorUserIntention",
                                                        "Siemens.Welrator.Lang.VATViewer.dll",
                                                        "Siemens.Welrator.PlcLanguages.VATViewer.VATViewerView");
            errorStateId = VatAttributeStates.ForceValue.ForceValueCheckBoxStateNotCheckedErrorUserIntention;
          }
          else
          {
            // This branch is reached when the address and the value are both fit; the only
            // remaining possible cause is a device that cannot force. Otherwise the generic
            // user-intention error is reported.
            if (!address.GetDevice().CanJob(VarJobBase.GetDebugJobType(VatJob.Force)))
            {
              errorState = ErrorState.Error;
              errorDesription = VatService.GetMultiLanguageString("Tooltip.ForceValueCheckBoxStateNotCheckedPLCCanNotForce",
                                                               "Siemens.Welrator.Lang.VATViewer.dll",
                                                               "Siemens.Welrator.PlcLanguages.VATViewer.VATViewerView");
              errorStateId = VatAttributeStates.ForceValue.ForceValueCheckBoxStateNotCheckedPlcCanNotForce;
            }
            else
            {
              errorState = ErrorState.Error;
              errorDesription = VatService.GetMultiLanguageString("Tooltip.ForceValueCheckBoxStateNotCheckedErrorUserIntention",
                                                             "Siemens.Welrator.Lang.VATViewer.dll",
                                                             "Siemens.Welrator.PlcLanguages.VATViewer.VATViewerView");
              errorStateId = VatAttributeStates.ForceValue.ForceValueCheckBoxStateNotCheckedErrorUserIntention;
            }
          }
        }
      }

      return new VatErrorInfo(errorState, errorDesription, errorStateId);
    }

    /// <summary>
    /// Gets whether editors for this property will be readonly
    /// ForceValueCheckBox is always read-only for AS400 (as it is only set as result of the force job, no editing)
    /// </summary>
    public override bool ReadOnly
    {
      get { return this.Line.IsReadOnlyForceValueCheckBox; }
    }

    /// <summary>
    /// Gets the default attribute id for an command while setting a new force state.
    /// If this state will be committed the detect errors concering the new value will be shown in status bar.
    /// </summary>
    /// <returns>The default attribute id of the force value.</returns>
    protected internal override long GetDefaultAttributeId()
    {
      return VatAttributeStates.ForceValue.Default;
    }
    #endregion // IVarLinePropertyAdapter Members
  }
}
