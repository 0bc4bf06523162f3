/*
 * Checks that each value bound to an interface parameter restricted to
 * MustBeWiredWithInputOfUserGate is used by a matching parameter visited afterwards in the same
 * coded system block. For each macro's parameters, a restricted parameter without a value is an
 * error, and one with a value registers that value in the block state. A parameter visited
 * afterwards that uses the value consumes it, and it is an error if its Section or its macro's
 * Type is not the zero value. Values still registered after the visit are also errors, and all
 * errors across blocks throw one FCompilerException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Compiler.Common;
using Siemens.Welrator.Safety.Compiler.Interfaces.Trees.Coded;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using WiringRestrictionsEnum = global::Siemens.Welrator.Safety.Interface.WiringRestrictionsEnum;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Validations.CodedTreePreProtect
{
	internal class MustBeWiredWithInputOfUserGateValidation : InstructionVisitorRecursiveBoolBase<IInputValidationBlockErrorState>, ICodedTreeValidation
	{
		public void Validate(ICodedTree codedTree)
		{
			IInputValidationErrorState errorState = new InputValidationErrorState();
			foreach (IInstructionBlock systemBlock in codedTree.Where((IInstructionBlock t) => t.IsCodedSystemBlock))
			{
				// Each block gets its own value map but shares errorState, so errors from all
				// blocks are thrown together.
				IInputValidationBlockErrorState blockErrorState = new InputValidationBlockErrorState(systemBlock, errorState);
				systemBlock.Visit(this, blockErrorState);
				foreach (ParameterInstructionData datum in blockErrorState.GetParameterInstructionDatas())
				{
					// Values that were registered but never consumed during the visit are reported
					// here.
					blockErrorState.AddError(datum);
				}
			}
			if (errorState.HasErrors)
			{
				ThrowValidationException(errorState.GetErrors());
			}
		}

		protected override bool Accept(IInputValidationBlockErrorState blockState, IMacroInstruction macro)
		{
			if (blockState == null)
			{
				throw new ArgumentNullException("blockState");
			}
			if (macro == null)
			{
				throw new ArgumentNullException("macro");
			}
			foreach (IInterfaceParameter interfaceParameter in macro.InterfaceParameters)
			{
				Accept(blockState, macro, interfaceParameter);
			}
			return true;
		}

		private void Accept(IInputValidationBlockErrorState blockState, IMacroInstruction macro, IInterfaceParameter interfaceParameter)
		{
			// Consumption runs before registration, so a parameter never consumes its own value. A
			// repeated value is removed before it is re-added, which avoids the duplicate-key
			// throw in Add.
			ValidateThatContainingValuesAreMappedToAnInput(blockState, interfaceParameter, macro);
			ValidateAndAddMustBeWiredWithInputOfUserGate(blockState, macro, interfaceParameter);
		}

		private void ValidateAndAddMustBeWiredWithInputOfUserGate(IInputValidationBlockErrorState blockState, IMacroInstruction macro, IInterfaceParameter interfaceParameter)
		{
			if (interfaceParameter.WiringRestrictions == WiringRestrictionsEnum.MustBeWiredWithInputOfUserGate)
			{
				ParameterInstructionData parameterInstructionData = new ParameterInstructionData(macro, interfaceParameter);
				if (!interfaceParameter.HasValue)
				{
					blockState.AddError(parameterInstructionData);
				}
				else
				{
					blockState.Add(interfaceParameter.Value, parameterInstructionData);
				}
			}
		}

		private void ValidateThatContainingValuesAreMappedToAnInput(IInputValidationBlockErrorState blockState, IInterfaceParameter interfaceParameter, IMacroInstruction macro)
		{
			if (interfaceParameter.HasValue && blockState.Contains(interfaceParameter.Value))
			{
				if (interfaceParameter.Section != 0 || macro.Type != 0)
				{
					// The error names the parameter that registered the value, not the current
					// one.
					blockState.AddError(interfaceParameter.Value);
				}
				blockState.Remove(interfaceParameter.Value);
			}
		}

		private void ThrowValidationException(IEnumerable<ParameterInstructionData> errors)
		{
			// Each error is shown as Macro.Parameter[Block], and the entries are joined with ", ",
			// for example "M.In[B1], M.In[B2]".
			throw new FCompilerException("Following macros with interface parameter are not wired to a plain related gate: " + string.Join(", ", (from t in errors
			select t.MacroInstruction.Macro.DisplayName + "." + t.InterfaceParameter.Name + "[" + t.MacroInstruction.ParentInstructionBlock.Name + "]").ToArray()));
		}
	}
}
