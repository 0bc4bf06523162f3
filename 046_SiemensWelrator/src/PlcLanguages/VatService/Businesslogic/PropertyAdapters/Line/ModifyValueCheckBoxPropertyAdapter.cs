/*
 * Works out the error state, tooltip text and numeric ID for the modify-value check box of a VAT
 * line, and exposes that check box's read-only flag and default attribute ID.
 * DetermineErrorDescription starts from a no-error result and keeps it when the line's old data
 * already carries a modify input value, or when the address or modify value is not of the expected
 * internal type. Only a value that is checked but not checked for a job gets an error. A failed
 * append-job result is handled first, then an invalid address, then an else-if chain in which the
 * first matching condition picks the tooltip and ID.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Data;
using Siemens.Welrator.Lang.Model.Debugging;
using Siemens.Welrator.Lang.SwTarget.Interfaces.CpuComm.Jobs;
using Siemens.Welrator.Lang.VatService.Businesslogic.FitForJob;
using Siemens.Welrator.Lang.VatService.Internal;
using Siemens.Welrator.PlcLanguages.Common.ResourceFiles;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.PlcLanguages.VatService.Jobs;

namespace Siemens.Welrator.PlcLanguages.VatService.Businesslogic.PropertyAdapters.Line
{
	using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
	/// <summary>
	/// Implementation of a PropertyAdapter that accesses the ModifyValueCheckBox
	/// attribute of a line within a VAT.
	/// </summary>
	internal sealed class ModifyValueCheckBoxPropertyAdapter : ValueCheckBoxPropertyAdapterBase
	{
		/// <summary>
		/// Assembly and type names passed with each resource key when loading localized tooltip
		/// text below.
		/// </summary>
		private const string ResourceAssembly = "Siemens.Simatic.Lang.VATViewer.dll";
		private const string ResourceType = "Siemens.Simatic.PlcLanguages.VATViewer.VATViewerView";

		/// <summary>
		/// Gets the ID of the attribute of the <see cref="VarLinePropertyAdapterBase.Line"/>
		/// that will be accessed by this PropertyAdapter.
		/// </summary>
		public override string AttributeId => "ModifyValueCheckBox";

		/// <summary>
		/// Initializes a new instance of the <see cref="ModifyValueCheckBoxPropertyAdapter"/> class.
		/// </summary>
		/// <param name="varLine">The <see cref="IVarLine"/> whose attribute
		/// shall be accessed via this PropertyAdapter.</param>
		public ModifyValueCheckBoxPropertyAdapter(IVarLineInternal varLine)
			: base(varLine)
		{
		}

		/// <summary>
		/// Figures out the possible error description.
		/// </summary>
		/// <param name="strVal">value which is to be validated</param>
		/// <param name="ident">Dol ident object</param>
		/// <returns>the IVatErrorInfo that describes the error.</returns>
		public override IVatErrorInfo DetermineErrorDescription(string strVal, IIdent ident)
		{
			// Defaults for the no-error result: Default state, empty text and ID 22000, the same
			// ID GetDefaultAttributeId returns.
			var errorState = Automation.Basics.DataBinding.ErrorState.Default;
			MultiLanguageString helpKeyword = string.Empty;
			long errorId = 22000L;

			// Each link of the old-data chain is null-checked in order, so a partly filled chain
			// falls through to the later checks instead of throwing.
			if (Line.OldData != null
				&& Line.OldData.DebugDataAddress != null
				&& Line.OldData.DebugDataAddress.Operand != null
				&& Line.OldData.IsInModifyJob
				&& Line.OldData.ModifyDebugValue != null
				&& Line.OldData.ModifyDebugValue.InputValue != null)
			{
				return new VatErrorInfo(errorState, helpKeyword, errorId);
			}

			// A null here may mean an address of another type, not only a missing one; both return
			// the no-error result.
			IVarAddressInternal address = Line.Address as IVarAddressInternal;

			if (address == null)
			{
				return new VatErrorInfo(errorState, helpKeyword, errorId);
			}

			VarValue val = Line.ModifyValue as VarValue;

			if (val == null)
			{
				return new VatErrorInfo(errorState, helpKeyword, errorId);
			}

			// A value that is unchecked, or already checked for a job, skips every branch and
			// reaches the final return with the defaults.
			if (val.Checked && !val.CheckedForJob)
			{
				if (val.AppendJobResult != AppendJobResult.Ok)
				{
					// Any non-Ok result returns from this block, skipping the address checks.
					// IllegalAddress, and any value not listed, keeps the defaults. For example,
					// PlcNotAvailable yields Error, "oh-hlp:CTVAT/16" and 19004.
					switch (val.AppendJobResult)
					{
						case AppendJobResult.IllegalAddress:
							break;

						case AppendJobResult.PlcNotAvailable:
							errorState = Automation.Basics.DataBinding.ErrorState.Error;
							helpKeyword = "oh-hlp:CTVAT/16";
							errorId = 19004L;
							break;

						case AppendJobResult.JobNotAvailable:
							errorState = Automation.Basics.DataBinding.ErrorState.Error;
							helpKeyword = "oh-hlp:CTVAT/12";
							errorId = 3053L;
							break;
					}

					return new VatErrorInfo(errorState, helpKeyword, errorId);
				}

				// An invalid address gets ID 3056 only for a syntax or data-type error on the
				// operand. Otherwise the defaults stay, because the else-if chain is not entered.
				if (address.IsValid == false)
				{
					var operandAddress = Line.OperandAddress;
					IIdent operand = address.Operand;

					if (VatValidator.IsSyntaxErrorOperand(operandAddress, operand)
						|| VatValidator.IsDataTypeErrorOperand(address.Operand))
					{
						errorState = Automation.Basics.DataBinding.ErrorState.Error;
						helpKeyword = VatService.GetMultiLanguageString("Tooltip.ModifyValueCheckBoxStateNotCheckedDatatypeMismatch", ResourceAssembly, ResourceType);
						errorId = 3056L;
					}
				}
				else if (Line.CanModifyAddress() == false && (CounterArgument.PreceedingBitArrayElementNotSpecified == ((IIsFitForJobHandling)address).IsFitFor(VatJob.ModifyTagViaDebuginfo)))
				{
					// Reached when the address cannot be modified and its ModifyTagViaDebuginfo
					// fitness check reports PreceedingBitArrayElementNotSpecified. The symbol and
					// data block name are passed as arguments to the tooltip text.
					var args = new object[] { Line.Address.Symbol, Line.Address.DataBlockName };
					errorState = Automation.Basics.DataBinding.ErrorState.Error;
					helpKeyword = new MultiLanguageString("Tooltip.DBNotCompiledNotModifyableRollouttip", ResourceAssembly, ResourceType, args);
					errorId = 1007L;
				}
				else if (Line.CanModifyAddress() == false && (CounterArgument.Pii_ProcessMode_Opn_7352 == ((IIsFitForJobHandling)address).IsFitFor(VatJob.ModifyTagViaDebuginfo)))
				{
					errorState = Automation.Basics.DataBinding.ErrorState.Error;
					helpKeyword = VatService.GetMultiLanguageString("Tooltip.ProcessModeCanNotModifyPQ", ResourceAssembly, ResourceType);
					errorId = 1009L;
				}
				else if (Line.CanModifyAddress() == false
					&& (CounterArgument.IllegalOnlineDataInIdbOperand == ((IIsFitForJobHandling)address).IsFitFor(VatJob.ModifyTagViaDebuginfo)
					 || CounterArgument.IdbNotOpenedOperand == ((IIsFitForJobHandling)address).IsFitFor(VatJob.ModifyTagViaDebuginfo)))
				{
					// IsFitFor is evaluated again for each comparison. This branch matches either
					// of two counter arguments.
					errorState = Automation.Basics.DataBinding.ErrorState.Error;
					helpKeyword = VatService.GetMultiLanguageString("Tooltip.ModifyValueCheckBoxStateNotCheckedErrorUserIntention", ResourceAssembly, ResourceType);
					errorId = 3061L;
				}
				else if (val.IsFit == false)
				{
					// Checked only after every CanModifyAddress branch above has failed to match.
					errorState = Automation.Basics.DataBinding.ErrorState.Error;
					helpKeyword = VatService.GetMultiLanguageString("Tooltip.ModifyValueCheckBoxStateNotCheckedErrorUserIntention", ResourceAssembly, ResourceType);
					errorId = 3054L;
				}
				else if (address.GetDevice().CanJob(VarJobBase.GetDebugJobType(VatJob.ModifyTagViaDebuginfo)) == false)
				{
					// Asks the address's device whether it supports the debug job type mapped from
					// ModifyTagViaDebuginfo.
					errorState = Automation.Basics.DataBinding.ErrorState.Error;
					helpKeyword = VatService.GetMultiLanguageString("Tooltip.ModifyValueCheckBoxStateNotCheckedPLCCanNotModify", ResourceAssembly, ResourceType);
					errorId = 3057L;
				}
				else if (address.Operand != null && address.CanUseInOnlineJobs == false)
				{
					// Applies only when an operand exists; a null operand skips to the remaining
					// branches.
					errorState = Automation.Basics.DataBinding.ErrorState.Error;
					helpKeyword = VatService.GetMultiLanguageString("Tooltip.ModifyValueCheckBoxStateNotCheckedTypeSafeDBOnOffMismatch", ResourceAssembly, ResourceType);
					errorId = 3058L;
				}
				else if (Line.CanModifyAddress() == false)
				{
					// This branch and the final else give the same result as the IsFit branch:
					// Error, the same tooltip and 3054.
					errorState = Automation.Basics.DataBinding.ErrorState.Error;
					helpKeyword = VatService.GetMultiLanguageString("Tooltip.ModifyValueCheckBoxStateNotCheckedErrorUserIntention", ResourceAssembly, ResourceType);
					errorId = 3054L;
				}
				else
				{
					errorState = Automation.Basics.DataBinding.ErrorState.Error;
					helpKeyword = VatService.GetMultiLanguageString("Tooltip.ModifyValueCheckBoxStateNotCheckedErrorUserIntention", ResourceAssembly, ResourceType);
					errorId = 3054L;
				}
			}

			// Returns the values set by whichever branch matched, or the defaults.
			return new VatErrorInfo(errorState, helpKeyword, errorId);
		}

		/// <summary>
		/// Gets a value indicating whether the attribute can only be read.
		/// </summary>
		public override bool ReadOnly
		{
			get
			{
				// Delegated to the line, so it reflects the line's current state on each read.
				return this.Line.IsReadOnlyModifyValueCheckBox;
			}
		}

		/// <summary>
		/// Gets the attribute ID that should be used to get the default of this PropertyAdapter.
		/// </summary>
		/// <returns>The ID.</returns>
		protected internal override long GetDefaultAttributeId()
		{
			// Matches the initial errorId in DetermineErrorDescription.
			return 22000L;
		}
	}
}
