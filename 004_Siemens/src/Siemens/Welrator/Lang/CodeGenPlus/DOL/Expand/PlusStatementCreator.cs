/*
 * Builds p-statements for the expand step: one method copies an existing statement and appends it
 * through a function the caller supplies, and the other creates a new statement from an operator,
 * flags, types and operands. Statement and operand ids come from a counter function the caller
 * supplies. While copying a PMOV, the creator looks up the actual access info of its destination
 * or source and reports the penalty bytes for a constant length to the penalty manager, so both
 * managers must be assigned before such a copy.
 */
using System;
using System.Collections.Generic;

using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.ParameterManager;


namespace Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand
{
    /// <summary>
    /// Responsible for creating new p-statements and store its necessary infos.
    /// </summary>
    internal class PlusStatementCreator
    {
        /// <summary>
        /// This is called once per new statement and once per non-null operand, so every such call
        /// uses up ids from the shared counter.
        /// </summary>
        private Func<int> GetNextStatementUID;

        private IPlusStatementFactory m_PlusStatementFactory;
        private IParameterManager paramManager;

        /// <summary>
        /// It is set by whatever configures the creator, and CopyStatement uses it to resolve
        /// access infos for PMOV operands.
        /// </summary>
        protected IParameterManager ParamManager
        {
            get
            {
                return paramManager;
            }
            set
            {
                paramManager = value;
            }
        }

        private IPenaltyBytesManager penaltyManager;

        protected IPenaltyBytesManager PenaltyBytesManager
        {
            get
            {
                return penaltyManager;
            }
            set
            {
                penaltyManager = value;
            }
        }

        internal PlusStatementCreator(IPlusStatementFactory plusStatementFactory,
            Func<int> getNextStatementUID)
        {
            if (plusStatementFactory == null)
            {
                throw new ArgumentNullException("plusStatementFactory");
            }

            if (getNextStatementUID == null)
            {
                throw new ArgumentNullException("getNextStatementUID");
            }

            m_PlusStatementFactory = plusStatementFactory;
            GetNextStatementUID = getNextStatementUID;
        }

        /// <summary>
        /// Creates a copy of the given statement.
        /// </summary>
        /// <param name="statement">Statement which should be copied.</param>
        /// <param name="AddPStmntEnd">Function to add the instruction to IExpandContext</param>
        /// <returns>Copy of the given statement.</returns>
        internal IPlusStatement CopyStatement(IPlusStatement statement, 
            Func<IBaseStatement, LinkedListNode<IBaseStatement>> AddPStmntEnd)
        {
            //precondition
            if(statement == null)
            {
                throw new ArgumentNullException("statement");
            }
            if(AddPStmntEnd == null)
            {
                throw new ArgumentNullException("AddPStmntEnd");
            }
            //Lifetimes of statement must be started before copying
            PlusExpandUtilities.HandleStartLifetimes(statement.LifetimeStarts);

            IPlusStatement result = m_PlusStatementFactory.CopyPlusStatement(statement);

            IIdent destArray = null;
            IIdent srcArray = null;
            IIdent lenValue = null;
            IActualAccessInfo destAccessInfo = null;
            // The PMOV operand layout is 0 for length, 1 for source and 2 for destination; any
            // other operation leaves all three null, so no penalty bytes are added.
            if (statement.Operation == PlusOperator.PMOV)
            {
                destArray = statement.Operands[2].Operand;
                srcArray = statement.Operands[1].Operand;
                lenValue = statement.Operands[0].Operand;
            }

            // The destination is preferred unless it is a native ident, in which case the source's
            // access info is used.
            if (destArray != null && !(destArray is INativeIdent))
            {
                destAccessInfo = ParamManager.GetActualInfos(destArray, true);
            }
            else if (srcArray != null)
            {
                destAccessInfo = ParamManager.GetActualInfos(srcArray, true);
            }

            //update with penalty bytes
            if (lenValue is IConstant && destAccessInfo != null)
            {
                IConstant c = lenValue as IConstant;
                int fixlen = c.ConstantValue.DintVal;
                this.PenaltyBytesManager.AddPenaltyBytes(fixlen, destAccessInfo.GetPenaltyBytes());
            }

            // The copy, not the original, is appended, and the node returned by the function is
            // not used.
            AddPStmntEnd(result);

            //Lifetimes of statement must be ended after copying
            PlusExpandUtilities.HandleEndLifetimes(statement.LifetimeEnds);

            return result;
        }

        /// <summary>
        /// Creates a new p-statement.
        /// </summary>
        /// <param name="operation">Operator of the p-statement.</param>
        /// <param name="flag">Flags (cond, write, eno, negated, no interrupt, STW) of the p-statement.</param>
        /// <param name="types">Type of the operands.</param>
        /// <param name="operands">Operands of the p-statement.</param>
        /// <returns>The new p-statement.</returns>
        public IPlusStatement NewPlusStatement(PlusOperator operation,
            OperationFlag flag,
            TypeClass[] types,
            params IIdent[] operands)
        {
            IPlusStatement result = m_PlusStatementFactory.CreatePlusStatement();
            // The statement id is drawn before any operand id.
            result.UId = this.GetNextStatementUID();
            result.Operation = operation;

            // Flags only switch properties on, and an unset bit leaves the factory's default in
            // place.
            if ((flag & OperationFlag.Cond) != 0)
            {
                result.Cond = true;
            }
            if ((flag & OperationFlag.Write) != 0)
            {
                result.Write = true;
            }
            if ((flag & OperationFlag.Eno) != 0)
            {
                result.Eno = true;
            }
            if ((flag & OperationFlag.Negated) != 0)
            {
                result.Negated = true;
            }
            if ((flag & OperationFlag.NoInt) != 0)
            {
                result.NoInterrupt = true;
            }
            if ((flag & OperationFlag.STW) != 0)
            {
                result.STW = true;
            }

            //set operands
            if (operands != null)
            {
                int index = 0;
                foreach (IIdent operand in operands)
                {
                    // Null operands are skipped but still advance the index, so positions stay
                    // aligned; for example, (a, null, b) sets indexes 0 and 2 and draws two
                    // operand ids.
                    if (operand != null)
                    {
                        result.SetOperand(index, this.GetNextStatementUID(), operand);
                    }
                    ++index;
                }
            }

            //set type if given
            if (types != null)
            {
                int index = 0;
                foreach (TypeClass type in types)
                {
                    // Types are written by position starting at 0, whichever operands were null.
                    result.Types[index] = type;
                    ++index;
                }
            }

            return result;
        }
    }
}
