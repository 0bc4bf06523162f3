using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.PlusExpandService.Exp;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.PlusExpandService.ExpImpl
{
    /// <summary>
    /// Implementation of the interface for expanding a common access.
    /// </summary>
    internal class CommonAccess : ICommonAccess
    {
        readonly Func<PlusExpand> m_PlusExpandCtor;

        /// <summary>
        /// Used by the overload without a callback; it adds no statements for indexing.
        /// </summary>
        readonly IIndirectAccessExpandCallback m_BlindCallback = new BlindCallback();

        /// <summary>
        /// Initializes a new instance of the <see cref="CommonAccess"/> class.
        /// </summary>
        /// <param name="plusExpandCtor">
        /// Factory method for <see cref="PlusExpand"/> instances.
        /// </param>
        public CommonAccess(Func<PlusExpand> plusExpandCtor)
        {
            if (plusExpandCtor == null)
            {
                throw new ArgumentNullException("plusExpandCtor");
            }

            m_PlusExpandCtor = plusExpandCtor;
        }

        /// <summary>
        /// Expands the specified access without additional elements.
        /// The compiler is hiding the resulting statements in a separate call stack.
        /// </summary>
        /// <param name="expandedOperand">The expanded operand.</param>
        /// <param name="toBeExpanded">The access to be expanded.</param>
        /// <param name="write">
        /// if set to <c>true</c>, the resulting statement is accessed with write intend. 
        /// </param>
        /// <returns>The resulting sequence.</returns>
        public ISequence Expand(out IOperand expandedOperand, IOperand toBeExpanded, bool write = true)
        {
            return Expand(out expandedOperand, toBeExpanded, m_BlindCallback, write);
        }

        /// <summary>
        /// Expands the specified access.
        /// The compiler is hiding the resulting statements in a separate call stack.
        /// </summary>
        /// <param name="expandedOperand">The expanded operand.</param>
        /// <param name="toBeExpanded">The access to be expanded.</param>
        /// <param name="callback">The callback to expand indirect addressing.</param>
        /// <param name="write">
        /// if set to <c>true</c>, the resulting statement is accessed with write intend. 
        /// </param>
        /// <returns>The resulting sequence.</returns>
        public ISequence Expand(out IOperand expandedOperand, IOperand toBeExpanded, IIndirectAccessExpandCallback callback, bool write = true)
        {
            if (toBeExpanded == null)
            {
                throw new ArgumentNullException("toBeExpanded");
            }

            if (callback == null)
            {
                throw new ArgumentNullException("callback");
            }

            // Invoke the expander
            PlusExpand expand = m_PlusExpandCtor();

            // Create a call stack operand around the PlusStatement, 
            // to potentially satisfy an expander
            var to_be_expanded = new PlusStatement(PlusOperator.__);
            // The wrapper statement takes the operand's type class in slot 0, so the expander
            // treats it like any typed operand.
            to_be_expanded.Types[0] = toBeExpanded.Type.TypeClass;
            to_be_expanded.SetOperand(0, 0, toBeExpanded);
            IList<IBaseStatement> toExpand = new List<IBaseStatement>();
            toExpand.Add(to_be_expanded);

            expand.ExpandStatements(toExpand);

            // The last expanded statement is the wrapper itself; the statements before it are what
            // the expander generated to reach the operand.
            var newTcs = (IPlusStatement)expand.ExpandedList.Last();

            // After expansion the wrapper's first operand is the rewritten, directly usable
            // operand handed back to the caller.
            expandedOperand = (IOperand)newTcs.Operands[0].Operand;

            // Identifiers whose lifetime ended at the wrapper are marked used and reserved, so
            // they stay alive past the dropped wrapper until the caller ends them.
            ReserveIdents(newTcs.LifetimeEnds);

            // The wrapper is left out of the result, and its lifetime ends move to the sequence so
            // the caller can attach them to its own final statement.
            return new Sequence(expand.ExpandedList.Where(stmt => stmt != newTcs).Cast<IPlusStatement>(), newTcs.LifetimeEnds);
        }

        static void ReserveIdents(IEnumerable<IIdent> identsToBeReserved)
        {
            foreach (var ident in identsToBeReserved)
            {
                ident.Used = true;
                var native = ident as INativeIdent;
                if (native != null)
                {
                    native.Reserved = true;
                }
            }
        }

        /// <summary>
        /// A callback that ignores indexing and returns no extra statements.
        /// </summary>
        internal class BlindCallback : IIndirectAccessExpandCallback
        {
            /// <summary>
            /// Called when an indexing syntax is approached during common access expanding.
            /// </summary>
            /// <param name="resultOperand">The result Operand.</param>
            /// <param name="srcOperand">The operand to be indexed.</param>
            /// <param name="outerOperand">The parent variable of srcOperand. If it's indexing a constituent of a udt, the value is the startOperand of this udt.</param>
            /// <returns>The sequence of expanded statements.</returns>
            public IEnumerable<IPlusStatement> OnIndex(IOperand resultOperand, IOperand srcOperand, IOperand outerOperand)
            {
                return Enumerable.Empty<IPlusStatement>();
            }
        }
    }
}
