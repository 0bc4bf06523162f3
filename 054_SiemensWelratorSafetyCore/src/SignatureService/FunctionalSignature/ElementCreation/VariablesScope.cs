/*
 * Dictionary of variables for one parsing scope, keyed by identifier. Adding under an existing key
 * replaces the earlier variable, and a lookup of a missing key either throws or reports failure.
 */
using System.Collections.Generic;
using System.Linq;

using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation
{
	class VariablesScope<TKey>
	{
		private readonly IDictionary<TKey, Variable<TKey>> m_VariableElements;

		internal VariablesScope()
		{
			m_VariableElements = new Dictionary<TKey, Variable<TKey>>();
		}

		public Variable<TKey> AddVariable(TKey variableIdent, IFunctionalElement element, bool isAdded)
		{
			var variable = new Variable<TKey>(variableIdent, element, isAdded);
			// The indexer overwrites silently, so a redeclared identifier hides its earlier
			// variable and that variable's elements.
			m_VariableElements[variableIdent] = variable;
			return variable;
		}

		public Variable<TKey> AddVariable(TKey variableIdent, IFunctionalElement element, bool isAdded, object callParameter)
		{
			var variable = new Variable<TKey>(variableIdent, element, isAdded, callParameter);
			m_VariableElements[variableIdent] = variable;
			return variable;
		}

		/// <summary>
		/// Gets the a variable from a given scope.
		/// </summary>
		/// <param name="variableIdent">the identifier for variable which shall be returned</param>
		public Variable<TKey> GetVariableElement(TKey variableIdent)
		{
			m_VariableElements.TryGetValue(variableIdent, out var localElement);

			// This check also rejects a key mapped to null, though AddVariable never stores one.
			if (localElement == null)
			{
				throw new FunctionalSignatureCalculationException($"The requested variable '{variableIdent}' was not found in the current scope");
			}

			return localElement;
		}

		public bool TryGetVariableElement(TKey variableIdent, out Variable<TKey> variable)
		{
			variable = null;
			// ContainsKey guards the call, so GetVariableElement does not throw here for keys
			// added through AddVariable.
			if (m_VariableElements.ContainsKey(variableIdent))
			{
				variable = GetVariableElement(variableIdent);
				return true;
			}

			return false;
		}
	}
}
