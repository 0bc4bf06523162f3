/*
 * Per-block working state for the user-gate wiring check. It maps interface values to the
 * parameter data that registered them, and forwards errors to an error state shared across blocks.
 * Add stores an entry, Remove drops it, and GetParameterInstructionDatas returns the entries still
 * held.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Compiler.Interfaces.Trees.Coded;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Validations.CodedTreePreProtect
{
	internal class InputValidationBlockErrorState : IInputValidationBlockErrorState
	{
		private readonly IInputValidationErrorState m_InputValidationErrorState;
		/// <summary>
		/// Keys are matched with ValueEqualityComparer.InterfaceValueWithoutType, not by reference.
		/// </summary>
		private readonly Dictionary<IInterfaceValue, ParameterInstructionData> m_ValidationParameterInstructionDatas = new Dictionary<IInterfaceValue, ParameterInstructionData>(ValueEqualityComparer.InterfaceValueWithoutType);

		public InputValidationBlockErrorState(IInstructionBlock block, IInputValidationErrorState inputValidationErrorState)
		{
			if (block == null)
			{
				throw new ArgumentNullException("block");
			}
			InstructionBlock = block;
			m_InputValidationErrorState = inputValidationErrorState;
		}

		public IInstructionBlock InstructionBlock { get; }

		public void AddError(ParameterInstructionData error)
		{
			if (error == null)
			{
				throw new ArgumentNullException("error");
			}
			// Errors are not kept here; they go to the shared state, so errors from every block
			// end up in one list.
			m_InputValidationErrorState.AddError(error);
		}

		public void AddError(IInterfaceValue value)
		{
			if (value == null)
			{
				throw new ArgumentNullException("value");
			}
			// The dictionary indexer throws KeyNotFoundException when the value was never added or
			// has already been removed.
			AddError(m_ValidationParameterInstructionDatas[value]);
		}

		public IEnumerable<ParameterInstructionData> GetParameterInstructionDatas()
		{
			return m_ValidationParameterInstructionDatas.Values;
		}

		public void Add(IInterfaceValue value, ParameterInstructionData parameterInstructionData)
		{
			if (value == null)
			{
				throw new ArgumentNullException("value");
			}
			if (parameterInstructionData == null)
			{
				throw new ArgumentNullException("parameterInstructionData");
			}
			// Rejects data whose macro belongs to another block, which keeps every entry tied to
			// InstructionBlock.
			if (!((object)InstructionBlock).Equals((object)parameterInstructionData.MacroInstruction.ParentInstructionBlock))
			{
				throw new InvalidOperationException("ParentInstructionBlock");
			}
			// Dictionary.Add throws ArgumentException if an equal value is already present.
			m_ValidationParameterInstructionDatas.Add(value, parameterInstructionData);
		}

		public bool Contains(IInterfaceValue value)
		{
			if (value == null)
			{
				throw new ArgumentNullException("value");
			}
			return m_ValidationParameterInstructionDatas.ContainsKey(value);
		}

		public void Remove(IInterfaceValue value)
		{
			if (value == null)
			{
				throw new ArgumentNullException("value");
			}
			m_ValidationParameterInstructionDatas.Remove(value);
		}
	}
}
