/*
 * Collects parameter errors from every block in one list, keeping duplicates and insertion order.
 * HasErrors becomes true after the first AddError, and GetErrors hands out a read-only wrapper
 * over that live list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Compiler.Interfaces.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Validations.CodedTreePreProtect
{
	internal class InputValidationErrorState : IInputValidationErrorState
	{
		private readonly List<ParameterInstructionData> m_Erros = new List<ParameterInstructionData>();

		public void AddError(ParameterInstructionData error)
		{
			if (error == null)
			{
				throw new ArgumentNullException("error");
			}
			m_Erros.Add(error);
		}

		public bool HasErrors => m_Erros.Any();

		public IEnumerable<ParameterInstructionData> GetErrors()
		{
			return m_Erros.AsReadOnly();
		}
	}
}
