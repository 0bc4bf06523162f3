/*
 * Maps each assigned variable to its current B-signature in a chain of states. Reads check the
 * local dictionary first and then walk up the parent chain. Writes always go to the local
 * dictionary, so a child state shadows a parent's value without changing it. The parent is null
 * for the root of the chain.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BasicBlock
{
    internal class BSignatureState : IBSignatureState
    {
        private readonly IBSignatureState m_ParentState;
		/// <summary>
		/// The comparer ignores the value's type, so two values that differ only in type share one
		/// local entry.
		/// </summary>
		private readonly Dictionary<IInterfaceValue, IBSignature> m_BSignatures;

        public BSignatureState(IBSignatureState parent)
        {
            m_ParentState = parent;
			m_BSignatures = new Dictionary<IInterfaceValue, IBSignature>(ValueEqualityComparer.InterfaceValueWithoutType);
        }

        private bool HasParent { get { return m_ParentState != null; } }

        public IEnumerable<IInterfaceValue> LocallyAssignedVariables { get { return m_BSignatures.Keys.AsEnumerable(); } }
        /// <summary>
        /// The parent's variables come first, then the local ones. Duplicates are removed with a
        /// type-aware comparer, so entries from different levels that differ only in type both
        /// appear.
        /// </summary>
        public IEnumerable<IInterfaceValue> ComprehensiveAssignedVariables
        {
            get
            {
				return System.Linq.Enumerable.Distinct(
					System.Linq.Enumerable.Concat(
						HasParent ? m_ParentState.ComprehensiveAssignedVariables : System.Linq.Enumerable.Empty<IInterfaceValue>(),
						LocallyAssignedVariables
					),
					ValueEqualityComparer.InterfaceValueWithType);
			}
        }

        public IBSignature GetCurrentBSignatureOf(IInterfaceValue variableName)
        {
            if (m_BSignatures.TryGetValue(variableName, out var value))
            {
                return value;
            }
            if (HasParent)
            {
                return m_ParentState.GetCurrentBSignatureOf(variableName);
            }
            // The message joins the qualifier parts with dots, each part being its Identifier
            // followed by its ArrayAccess. An empty qualifier makes Aggregate throw instead.
            throw new InvalidOperationException("Variable " + variableName.Qualifier.Select(x => x.Identifier + x.ArrayAccess).Aggregate((x, y) => x + "." + y) + " is not yet assigned, so there is no B-Signaure yet");
        }

        public void SetCurrentBSignatureOf(IInterfaceValue variableName, IBSignature value)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }
            if (variableName == null)
            {
                throw new ArgumentNullException("variableName");
            }
            // The indexer overwrites an existing local entry and never touches the parent.
            m_BSignatures[variableName] = value;
        }

        /// <summary>
        /// Follows the same lookup path as GetCurrentBSignatureOf, but returns false instead of
        /// throwing.
        /// </summary>
        public bool HasAssignedBSignature(IInterfaceValue variableName)
        {
            if (m_BSignatures.ContainsKey(variableName))
            {
                return true;
            }
            if (HasParent)
            {
                return m_ParentState.HasAssignedBSignature(variableName);
            }
            return false;
        }
    }
}
