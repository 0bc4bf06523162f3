/*
 * Builds statements in two ways: as a copy of an existing statement, or from scratch with all
 * settings passed in one call. CopyPlusStatement hands the original's lifetime starts to
 * PlusExpandUtilities before it runs the PlusStatement copy constructor, and hands the copy's
 * lifetime ends over afterwards. The one-call CreatePlusStatement sets Operation before anything
 * else, because the Operation setter reallocates the operand and type arrays and may create a call
 * info.
 */
#region Using Directives

using System;
using Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.Lang.MC7plus.Internal;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;

#endregion

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Implements the <see cref="IPlusStatementFactory"/> interface.
    /// </summary>
    public sealed class PlusStatementFactory : DlcBase, IPlusStatementFactory
    {
        #region Methods

        /// <summary>
        /// Copy a statement and resolve lifetimes accordingly
        /// </summary>
        /// <param name="plusStatement">The <see cref="PlusStatement"/> instance.</param>
        /// <returns>The copied <see cref="PlusStatement"/> instance.</returns>
        public IPlusStatement CopyPlusStatement(IPlusStatement plusStatement)
        {
            if (plusStatement == null)
            {
                throw new ArgumentNullException("plusStatement");
            }
            // This runs before the copy constructor, whose SetOperand calls reach AddStartLifetime
            // for each operand; that method returns early for idents already flagged Used.
            PlusExpandUtilities.HandleStartLifetimes(plusStatement.LifetimeStarts);
            IPlusStatement newStatement = new PlusStatement(plusStatement);
            PlusExpandUtilities.HandleEndLifetimes(newStatement.LifetimeEnds);

            return newStatement;
        }

        #region IPlusStatementFactory Members

        /// <summary>
        /// Creates a <see cref="PlusStatement"/> instance.
        /// </summary>
        public IPlusStatement CreatePlusStatement()
        {
            return new PlusStatement();
        }

        /// <summary>
        /// Creates a <see cref="PlusStatement"/> instance in one go.
        /// </summary>
        public IPlusStatement CreatePlusStatement(
            int uid,
            PlusOperator plusOperator,
            bool cond,
            bool eno,
            bool negated,
            bool write,
            bool stw,
            IReference[] operands,
            TypeClass[] types,
            Condition condition,
            ICallInfo callInfo)
        {
            // Operation must stay ahead of the operands, types and call info: its setter replaces
            // m_Operands and m_Types and may attach a new CallInfo, which would discard values set
            // earlier.
            PlusStatement result = new PlusStatement()
            {
                UId = uid,
                Operation = plusOperator,
                Cond = cond,
                Eno = eno,
                Negated = negated,
                Write = write,
                STW = stw,
            };

            if (operands != null)
            {
                int i = 0;
                // The index advances for null entries too, so each operand keeps its position;
                // SetOperand grows the array when the list is longer than the operator's operand
                // count.
                foreach (IReference opd in operands)
                {
                    result.SetOperand(i, opd);
                    i++;
                }
            }

            // This replaces the array the Operation setter allocated, even when types is null; the
            // same holds for the call info two lines below.
            result.Types = types;
            result.StatementCondition = condition;
            result.CallInfo = callInfo;

            return result;
        }

        #endregion

        #endregion
    }
}
