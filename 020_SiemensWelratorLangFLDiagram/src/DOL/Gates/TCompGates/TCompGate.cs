using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Gates.TCompGates
{
    /// <summary>
    /// Gate for a compare instruction, which operates on time.
    /// </summary>
    class TCompGate : TimeMathGate, IFLDTCompGate
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="family"> IFLDFamily of part </param>
        /// <param name="type"> internal gate type </param>
        public TCompGate(IFLDFamily family, GateTypeInternal type) : base(family, type)
        {
        }

        /// <summary>
        /// These TimeMath gates require jumps to be generated.
        /// </summary>
        /// <returns></returns>
        public override bool JumpIsRequiredForENGeneration()
        {
            // Time compares always ask for jump-based EN/ENO code, so the base class does not pick
            // the jump-free form for them.
            return true;
        }

        /// <summary>
        /// Performs the post processing which converts the generated statements back to a more understandable program.
        /// </summary>
        /// <param name="plusStatementList">Reference list which will be modified</param>
        /// <param name="part">Part to be processed</param>
        public override void PostProcessInstructionCompilerStatementList(ref IList<IPlusStatement> plusStatementList, IFLDPart part)
        {
            // The list is changed in place through the state machine. The reference passed in is
            // never replaced.
            RunStateMachine(plusStatementList, part);
        }

        /// <summary>
        /// Walks the generated statements from last to first, handing each one to the current
        /// state. It stops as soon as a state reports it is terminal.
        /// </summary>
        private static void RunStateMachine(IList<IPlusStatement> plusStatementList, IFLDPart part)
        {
            // Starts at the last statement. With the loop condition below, index 0 is never handed
            // to a state, and a list of zero or one statements is left untouched.
            int statementIndex = plusStatementList.Count - 1;
            bool isTerminal = false;
            TCompBaseState currentState = new State1();
            TCompContext context = new TCompContext(part);
            // The context shares the same list instance, so any edit a state makes lands directly
            // in the caller's list.
            context.plusStatementList = plusStatementList;
            while (!isTerminal && statementIndex > 0)
            {
                IPlusStatement currentStatement = plusStatementList[statementIndex];
                // Post-decrement: the state receives the index of the statement it is handling,
                // then the walk moves one statement back.
                currentState = currentState.HandleStatement(currentStatement, ref context, statementIndex--);
                isTerminal = currentState.IsTerminal;
            }

            //no generated jump lists need to be updated because of this post change,
            //as jump list will be generated later on in PlusGenerator
        }

        #region Gate implementation - IFLDCompareBaseGate interface

        /// <summary>
        /// GetRelation
        /// </summary>
        /// <param name="inRelation">The in relation.</param>
        /// <param name="bNegated">if set to <c>true</c> [b negated].</param>
        /// <returns>
        /// Condition
        /// </returns>
        public Condition GetRelation(Condition inRelation, bool bNegated)
        {
            // Relation handling is delegated to the plain compare gate, so time compares map
            // conditions and negation exactly as ordinary compares do.
            return PreGates.CompareBaseGate.GetRelation(inRelation, bNegated);
        }

        /// <summary>
        /// GetInverseRelation
        /// </summary>
        /// <param name="inRelation">The in relation.</param>
        /// <param name="bNegated">if set to <c>true</c> [b negated].</param>
        /// <returns>
        /// Condition
        /// </returns>
        public Condition GetInverseRelation(Condition inRelation, bool bNegated)
        {
            return PreGates.CompareBaseGate.GetInverseRelation(inRelation, bNegated);
        }

        /// <summary>
        /// GetOppositeRelation
        /// </summary>
        /// <param name="inRelation">The in relation.</param>
        /// <param name="bNegated">if set to <c>true</c> [b negated].</param>
        /// <returns>
        /// Condition
        /// </returns>
        public Condition GetOppositeRelation(Condition inRelation, bool bNegated)
        {
            return PreGates.CompareBaseGate.GetOppositeRelation(inRelation, bNegated);
        }

        /// <summary>
        /// CanCalulateCompare
        /// </summary>
        /// <param name="compareType">Type of the compare.</param>
        /// <returns>
        /// bool
        /// </returns>
        public bool CanCalulateCompare(TypeClass compareType)
        {
            //For analogs, cannot calculate boolean evaluation- we only use the return RLO here
            return false;
        }

        /// <summary>
        /// GetRelation
        /// </summary>
        /// <param name="bNegated">if set to <c>true</c> [b negated].</param>
        /// <returns>
        /// Condition
        /// </returns>
        public Condition GetRelation(bool bNegated)
        {
            // Uses this gate's own internal type to derive the relation.
            return GetRelation(Type, bNegated);
        }

        /// <summary>
        /// GetRelation
        /// </summary>
        /// <param name="type">The type.</param>
        /// <param name="bNegated">if set to <c>true</c> [b negated].</param>
        /// <returns>
        /// Condition
        /// </returns>
        public Condition GetRelation(GateTypeInternal type, bool bNegated)
        {
            // Same mapping as ordinary compares, keyed by gate type.
            return PreGates.CompareBaseGate.GetRelation(type, bNegated);
        }

        #endregion
    }
}
