/*
 * Removes redundant statements from one network's list of AWL statements in place, by turning them
 * into meta or NOP statements rather than removing entries from the list. Optimize walks the list
 * from its last entry to its first and hands each load, transfer, integer add or open statement to
 * a matching routine, each gated by a read-only flag. Those routines scan backward or forward from
 * the statement's index for a pattern and call InvalidateStatement, which also drops the operands'
 * cross-reference locations through DeleteOperandLocation. Because the walk runs backward, later
 * statements may already be invalidated, and an invalidated statement no longer counts as a load,
 * transfer or add in any later scan.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.Safety.Compiler.Classic
{
    /// <summary>
    /// This class offers methods to optimize the FCode
    /// </summary>
    class FCodeOptimizer
    {
        // Flags to control which optimization is performed
        // The default is to perform all optimization
        private readonly bool m_OptimizeLoad = true;

        /// <summary>
        /// Read-only and assigned only by its initializer, since the class has no constructor, so
        /// transfer statements are always handed to OptimizeTransfer.
        /// </summary>
        private readonly bool m_OptimizeTransfer = true;

        /// <summary>
        /// Gates OptimizeAdd for integer add statements in Optimize.
        /// </summary>
        private readonly bool m_OptimizeAdd = true;

        /// <summary>
        /// Gates OptimizeOpen for open statements in Optimize.
        /// </summary>
        private readonly bool m_OptimizeOpen = true;

        /// <summary>
        /// Invalidate a statement in the AWL.
        /// Important: All other data in the APP is read only. This function must only be used for compiled data!
        /// For FDL Data you will get a NullReferenceException when you try to view the blocklogic after invalidate some statements.
        /// </summary>
        /// <param name="netId"></param>
        /// <param name="statement"></param>
        internal static bool InvalidateStatement(int netId, IAwlStatement statement)
        {
            // An unlabeled statement becomes a meta statement. A labeled one becomes NOP and keeps
            // its LabelString, which is not cleared here.
            if (statement.LabelString == null)
            {
                statement.Operation = AwlOperator.AwlMeta;
            }
            else
            {
                statement.Operation = AwlOperator.AwlNOP; //ADR(0)
            }

            // Access and condition are reset so the statement no longer reads an operand or
            // depends on a condition.
            statement.OperandAccess = AwlAccess.aoThereIsNothing;

            statement.StatementCondition = Condition.IfNone;
            // The Operands array itself is kept with its length. A later pass in Optimize still
            // looks at the statement, but dispatches nothing because its operation is now meta or
            // NOP.
            if (statement.Operands != null)
            {
                // Index 1 is cleared before index 0. Each non-null reference first has its
                // cross-reference location for this network removed.
                if (statement.Operands.Length >= 2)
                {
                    if (statement.Operands[1] != null)
                    {
                        DeleteOperandLocation(statement.Operands[1], netId);
                    }
                    statement.Operands[1] = null;
                }
                if (statement.Operands.Length >= 1)
                {
                    if (statement.Operands[0] != null)
                    {
                        DeleteOperandLocation(statement.Operands[0], netId);
                    }
                    statement.Operands[0] = null;
                }
            }

            if (statement.CallInfo != null)
            {
                var blockInterfaceInfo = statement.CallInfo.BlockInterfaceInfo;
            }

            // The operation was just set to AwlMeta or AwlNOP, so this marks exactly the unlabeled
            // statements invalid. Labeled NOPs keep their validity.
            if (statement.Operation == AwlOperator.AwlNONE || statement.Operation == AwlOperator.AwlComment || statement.Operation == AwlOperator.AwlMeta)
            {
                statement.Valid = TokenProperty.Invalid;
            }

            // Always true. No caller in this class uses the result.
            return true;
        }

        /// <summary>
        /// Removes from the operand the location keyed by netId and the reference's UId, then
        /// detaches the reference by zeroing UId and clearing TempXRefLocation and Operand.
        /// reference.Operand is dereferenced first, so it has to be set when this is called.
        /// </summary>
        internal static void DeleteOperandLocation(IReference reference, int netId)
        {
            reference.Operand.DeleteLocation(netId, reference.UId);
            reference.UId = 0;
            reference.TempXRefLocation = null;
            reference.Operand = null;
        }

        /// <summary>
        /// Optimizes FCode by removing unnecessary load commands. Load commands where the accu is not used further
        /// are removed
        /// 
        /// </summary>
        /// <param name="netId"></param>
        /// <param name="statements"></param>
        /// <param name="checkStatement"></param>
        /// <param name="fromIndex"></param>
        /// <returns></returns>
        private bool OptimizeLoad(int netId, List<IBaseStatement> statements, IAwlStatement checkStatement, int fromIndex)
        {
            // Optimize only passes statements with at least one operand slot, so index 0 can be
            // read without a length check.
            if (checkStatement.Operands[0] != null)
            {
                var singleBitAccess = checkStatement.Operands[0].Operand;
                if (singleBitAccess != null)
                {
                    // Ordinal StartsWith, so only identifier names beginning with exactly
                    // VKE_ZWERG, case-sensitive, are considered.
                    if (F_Param.GetIdentName(singleBitAccess).StartsWith("VKE_ZWERG", StringComparison.Ordinal))
                    {
                        // We found a statement semantic ld vke_zwerg
                        // Check if this statement can be removed -> this means that there is no statement until the next statement
                        // which uses the accu

                        bool bOptimize = true;
                        IAwlStatement? loadStatement = null;
                        IIdent? checkIdent;
                        // Walks back to the nearest AWL statement that is not a NOP, goto, meta or
                        // none statement, and only that one decides. A load or transfer of the
                        // same RefId lets the load go, and any other statement keeps it. If the
                        // walk reaches index 0 without such a statement, bOptimize stays true and
                        // the load is removed.
                        for (int checkId = fromIndex - 1; checkId >= 0; checkId--)
                        {
                            loadStatement = statements[checkId] as IAwlStatement;
                            if (loadStatement != null)
                            {
                                if (loadStatement.Operation != AwlOperator.AwlNOP && loadStatement.Operation != AwlOperator.AwlGoto
                                    && loadStatement.Operation != AwlOperator.AwlMeta && loadStatement.Operation != AwlOperator.AwlNONE)
                                {
                                    if (loadStatement.Operation == AwlOperator.AwlTransfer)
                                    {
                                        if (loadStatement.Operands == null || loadStatement.Operands.Length == 0 || loadStatement.Operands[0] == null)
                                        {
                                            // A transfer without a first operand is stepped over,
                                            // and the walk goes on to earlier statements.
                                            continue;//Defekte Parametrierung! kann aber beim neuparametrieren, verschieben passieren!
                                        }
                                        checkIdent = loadStatement.Operands[0].Operand;
                                        // Identity is compared by RefId, not by name, so two
                                        // identifiers sharing the VKE_ZWERG prefix still count as
                                        // different.
                                        if (checkIdent != null && singleBitAccess.RefId == checkIdent.RefId)
                                        {
                                            // this identifier will be overwritten
                                            break;
                                        }
                                        else
                                        {
                                            bOptimize = false;
                                            break;
                                        }
                                    }
                                    else if (loadStatement.Operation == AwlOperator.AwlLoad)
                                    {
                                        if (loadStatement.Operands == null || loadStatement.Operands.Length == 0 || loadStatement.Operands[0] == null)
                                        {
                                            // A load without a first operand is stepped over just
                                            // like a transfer without one.
                                            continue;//Defekte Parametrierung! kann aber beim neuparametrieren, verschieben passieren!
                                        }
                                        checkIdent = loadStatement.Operands[0].Operand;
                                        if (checkIdent != null && singleBitAccess.RefId == checkIdent.RefId)
                                        {
                                            // diese Ident wird überschrieben
                                            break;
                                        }
                                        else
                                        {
                                            bOptimize = false;
                                            break;
                                        }
                                    }
                                    else
                                    {
                                        bOptimize = false;
                                        break;
                                    }
                                }
                            }
                        }
                        if (bOptimize)
                        {
                            InvalidateStatement(netId, checkStatement);
                        }

                        // This check runs even when the walk above kept the load. It covers a
                        // transfer to a different operand placed directly between two loads of the
                        // same RefId. Example: with fromIndex 5, entry 4 a transfer to anything
                        // and entry 3 a load of the same RefId, the load at 5 is invalidated.
                        // Unlike the walk, it does not skip NOP or meta entries.
                        if (fromIndex >= 3)
                        {
                            // Cornercase: check if we have a between statement between because AND detection might destroyed
                            // > A #Var1   
                            // > = #Outgap[3]   
                            // > A #Outgap[3]   
                            // >   
                            // >   
                            // > R #Outgap[3] 
                            loadStatement = statements[fromIndex - 1] as IAwlStatement;
                            if (loadStatement != null && loadStatement.Operation == AwlOperator.AwlTransfer)
                            {
                                loadStatement = statements[fromIndex - 2] as IAwlStatement;
                                if (loadStatement != null && loadStatement.Operation == AwlOperator.AwlLoad
                                    && loadStatement.Operands != null && loadStatement.Operands.Length > 0 && loadStatement.Operands[0] != null)
                                {
                                    // As in the scan above, a load without a first operand is
                                    // skipped.
                                    checkIdent = loadStatement.Operands[0].Operand;
                                    if (checkIdent != null && singleBitAccess.RefId == checkIdent.RefId)
                                    {
                                        // If the walk already invalidated this statement, its
                                        // operands are null by now, so this second call only
                                        // resets operation, access, condition and validity again.
                                        InvalidateStatement(netId, checkStatement); // das load von vke_zwerg war eine unnötige statement
                                    }
                                }
                            }
                        }


                    } // only check vke_zwerg
                }
            } // has operands

            return true;
        }

        /// <summary>
        /// Remove an OPN statement if the opned symbol is never accesssed and not used as parameter of a block
        /// </summary>
        /// <param name="netId"></param>
        /// <param name="statements"></param>
        /// <param name="checkStatement"></param>
        /// <param name="fromIndex"></param>
        /// <returns></returns>
        private bool OptimizeOpen(int netId, List<IBaseStatement> statements, IAwlStatement checkStatement, int fromIndex)
        {
            if (checkStatement.Operands[0] != null)
            {
                var blockAccess = checkStatement.Operands[0].Operand;
                if (blockAccess != null)
                {
                    // Only opens of an interface access are handled. The checked open itself is
                    // always kept. The walk forward removes later opens of the same RefId as long
                    // as the statements in between only touch simple accesses, constants or
                    // interface accesses.
                    if (blockAccess is IInterfaceAccess)
                    {
                        for (int checkId = fromIndex + 1; checkId < statements.Count; checkId++)
                        {
                            IAwlStatement? loadStatement = statements[checkId] as IAwlStatement;
                            if (loadStatement != null)
                            {
                                // Add, next, load and transfer statements may sit between the
                                // opens only when their first operand is a simple access, constant
                                // or interface access. Any other operand, or a missing or null
                                // one, ends the walk.
                                if (loadStatement.Operation == AwlOperator.AwlIntegerAdd || loadStatement.Operation == AwlOperator.AwlNext || loadStatement.Operation == AwlOperator.AwlLoad || loadStatement.Operation == AwlOperator.AwlTransfer)
                                {
                                    if (loadStatement.Operands == null || loadStatement.Operands.Length == 0 || loadStatement.Operands[0] == null)
                                    {
                                        break;//Defekte Parametrierung! kann aber beim neuparametrieren, verschieben passieren!
                                    }
                                    var checkIdent = loadStatement.Operands[0].Operand;
                                    if (checkIdent == null)
                                    {
                                        break;
                                    }
                                    else if (checkIdent is ISimpleAccess || checkIdent is IConstant || checkIdent is IInterfaceAccess)
                                    {
                                        continue;
                                    }

                                    break;
                                }
                                else if (loadStatement.Operation != AwlOperator.AwlClose && loadStatement.Operation != AwlOperator.AwlMeta && loadStatement.Operation != AwlOperator.AwlNONE)
                                {
                                    // Another open of the same RefId is invalidated, and the walk
                                    // goes on to catch further repeats. Example: OPN A, a load of
                                    // a constant, OPN A, OPN A leaves only the first open. An open
                                    // of a different block, or any other operation, ends the walk.
                                    if (loadStatement.Operation == AwlOperator.AwlOpen)
                                    {
                                        if (loadStatement.Operands == null || loadStatement.Operands.Length == 0 || loadStatement.Operands[0] == null)
                                        {
                                            break;//Defekte Parametrierung! kann aber beim neuparametrieren, verschieben passieren!
                                        }
                                        var checkIdent = loadStatement.Operands[0].Operand;
                                        if (checkIdent == null || blockAccess.RefId != checkIdent.RefId)
                                        {
                                            break;
                                        }
                                        InvalidateStatement(netId, loadStatement);
                                        continue;
                                    }
                                    break;
                                }
                            }
                        }
                    }//if(blockAccess is IInterfaceAccess)
                }
            }//hasOperand

            return true;
        }

        /// <summary>
        /// Remove a temporarly assigned variable if it is immidiately transfered to an ident
        /// </summary>
        /// <param name="netId"></param>
        /// <param name="statements"></param>
        /// <param name="checkStatement"></param>
        /// <param name="fromIndex"></param>
        /// <returns></returns>
        private bool OptimizeTransfer(int netId, List<IBaseStatement> statements, IAwlStatement checkStatement, int fromIndex)
        {
            // Count is read once. Invalidation never adds or removes entries, so it stays valid
            // for the whole scan.
            int cntStatements = statements.Count;
            if (checkStatement.Operands[0] != null)
            {
                var singleBitAccess = checkStatement.Operands[0].Operand;
                if (singleBitAccess != null)
                {
                    if (F_Param.GetIdentName(singleBitAccess).StartsWith("VKE_ZWERG", StringComparison.Ordinal))
                    {
                        bool bOptimize = true;
                        // Walks forward from the transfer into VKE_ZWERG. A later load of the same
                        // RefId reads the stored value and keeps the transfer. A later transfer to
                        // it overwrites the value first and lets the transfer go. A Set statement
                        // stops the walk and keeps the transfer. Other operations are passed over,
                        // and reaching the end of the list also removes the transfer.
                        for (int checkId = fromIndex + 1; checkId < cntStatements; checkId++)
                        {
                            IAwlStatement? transferStatement = statements[checkId] as IAwlStatement;
                            if (transferStatement != null)
                            {
                                if (transferStatement.Operation == AwlOperator.AwlLoad)
                                {
                                    // A statement without a first operand is skipped in the
                                    // forward scan.
                                    if (transferStatement.Operands == null || transferStatement.Operands.Length == 0 || transferStatement.Operands[0] == null)
                                    {
                                        continue;//Defekte Parametrierung! kann aber beim neuparametrieren, verschieben passieren!
                                    }
                                    var checkIdent = transferStatement.Operands[0].Operand;
                                    if (checkIdent != null && singleBitAccess.RefId == checkIdent.RefId)
                                    {
                                        bOptimize = false;
                                        break;
                                    }
                                }
                                else if (transferStatement.Operation == AwlOperator.AwlTransfer)
                                {
                                    // A transfer without a first operand is skipped, so it neither
                                    // keeps nor releases the checked transfer.
                                    if (transferStatement.Operands == null || transferStatement.Operands.Length == 0 || transferStatement.Operands[0] == null)
                                    {
                                        continue;//Defekte Parametrierung! kann aber beim neuparametrieren, verschieben passieren!
                                    }
                                    var checkIdent = transferStatement.Operands[0].Operand;
                                    if (checkIdent != null && singleBitAccess.RefId == checkIdent.RefId)
                                    {
                                        // bOptimize is still true here, so the checked transfer is
                                        // removed because its value is overwritten before any load
                                        // reads it.
                                        break;
                                    }
                                }
                                else if (transferStatement.Operation == AwlOperator.AwlSet)
                                {
                                    bOptimize = false;
                                    break;
                                }
                            }
                        }

                        // Example: for a transfer to a VKE_ZWERG identifier directly followed by a
                        // load of it, the backward pass has already invalidated the load, because
                        // its nearest predecessor transfers the same RefId. The walk here then
                        // finds no load, and the transfer is removed too, unless something further
                        // on loads it.
                        if (bOptimize)
                        {
                            InvalidateStatement(netId, checkStatement);
                        }
                    }//if (F_Param.GetIdentName(singleBitAccess).StartsWith("VKE_ZWERG", StringComparison.Ordinal))
                }//if (singleBitAccess != null)
            }//hasOperand

            return true;
        }

        /// <summary>
        /// <para>Removes an integer add of a constant together with the preceding</para>
        /// <para>integer add of the negated constant, as both cancel each other out.</para>
        /// </summary>
        /// <param name="netId"></param>
        /// <param name="statements"></param>
        /// <param name="checkStatement"></param>
        /// <param name="fromIndex"></param>
        /// <returns></returns>
        private bool OptimizeAdd(int netId, List<IBaseStatement> statements, IAwlStatement checkStatement, int fromIndex)
        {
            IAwlStatement? loadStatement = null;
            if (checkStatement.Operands[0] != null)
            {
                var toAdd = checkStatement.Operands[0].Operand;
                if (toAdd != null)
                {
                    bool doOptimize = false;
                    // Only the nearest preceding AWL statement that is not a NOP, goto, meta or
                    // none statement is examined. The unconditional break below ends the walk
                    // after it, whatever that statement is.
                    for (int checkId = fromIndex - 1; checkId >= 0; checkId--)
                    {
                        loadStatement = statements[checkId] as IAwlStatement;
                        if (loadStatement != null)
                        {
                            if (loadStatement.Operation != AwlOperator.AwlNOP && loadStatement.Operation != AwlOperator.AwlGoto
                                && loadStatement.Operation != AwlOperator.AwlMeta && loadStatement.Operation != AwlOperator.AwlNONE)
                            {
                                if (loadStatement.Operation == AwlOperator.AwlIntegerAdd)
                                {
                                    if (loadStatement.Operands == null || loadStatement.Operands.Length == 0 || loadStatement.Operands[0] == null)
                                    {
                                        break;
                                    }
                                    var loadedValue = loadStatement.Operands[0].Operand;
                                    if (loadedValue == null)
                                    {
                                        break;
                                    }
                                    var toAddConst = toAdd as IConstant;
                                    var loadedValueConst = loadedValue as IConstant;
                                    // The pair cancels only when both operands are constants of
                                    // equal BitSize whose DintVal values are negatives of each
                                    // other. For example, an add of 5 after an add of -5 of the
                                    // same bit size matches. 5 after -4, or a mismatch in bit
                                    // size, leaves both statements unchanged.
                                    if (toAddConst == null || loadedValueConst == null 
                                        || toAddConst.BitSize != loadedValueConst.BitSize
                                        || toAddConst.ConstantValue.DintVal != loadedValueConst.ConstantValue.DintVal * -1)
                                    {
                                        break;
                                    }
                                    doOptimize = true;
                                }
                                break;

                            }
                        }
                    }



                    // After a match, loadStatement is the earlier add. The backward loop in
                    // Optimize has not reached it yet, and once invalidated it is seen there as
                    // meta or NOP and not dispatched again.
                    if ((doOptimize) && (checkStatement != null) && (loadStatement != null))
                    {
                        InvalidateStatement(netId, checkStatement);
                        InvalidateStatement(netId, loadStatement);
                    }
                }//var toAdd
            }//hasOperand 0
            return true;
        }

        /// <summary>
        /// Optimizes FCode by removing unnecessary load, transfer, add and open commands.
        /// 
        /// </summary>
        /// <param name="netId"></param>
        /// <param name="statements"></param>
        public bool Optimize(int netId, List<IBaseStatement> statements)
        {
            // Runs from the last index down to 0. The routines change statements in place and
            // never add or remove list entries, so listId stays a valid index throughout.
            for (int listId = statements.Count - 1; listId >= 0; listId--)
            {
                IAwlStatement? checkStatement = statements[listId] as IAwlStatement;
                // Statements with null or empty Operands are skipped, which lets each routine read
                // Operands[0] directly. Operations other than the four below are left untouched.
                if (checkStatement != null && checkStatement.Operands != null && checkStatement.Operands.Length >= 1)
                {
                    if (checkStatement.Operation == AwlOperator.AwlLoad)
                    {
                        if (m_OptimizeLoad)
                        {
                            OptimizeLoad(netId, statements, checkStatement, listId);
                        }//if m_OptimizeLoad
                    }
                    else if (checkStatement.Operation == AwlOperator.AwlTransfer)
                    {
                        if (m_OptimizeTransfer)
                        {
                            OptimizeTransfer(netId, statements, checkStatement, listId);
                        }
                    }
                    else if (checkStatement.Operation == AwlOperator.AwlIntegerAdd)
                    {
                        if (m_OptimizeAdd)
                        {
                            OptimizeAdd(netId, statements, checkStatement, listId);
                        }
                    }
                    else if (checkStatement.Operation == AwlOperator.AwlOpen)
                    {
                        if (m_OptimizeOpen)
                        {
                            OptimizeOpen(netId, statements, checkStatement, listId);
                        }//if m_OptimizeOpen
                    }

                }
            }
            // Always true. The results of the individual routines are ignored.
            return true;
        }
    }
}
