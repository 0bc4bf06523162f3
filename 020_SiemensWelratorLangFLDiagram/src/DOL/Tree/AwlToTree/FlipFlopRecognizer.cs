using System;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Tree.AwlToTree
{
	/// <summary>
	/// Helper class to recognize FlipFlop indirectly. First step is to
	/// mark possible second operator to use together with correct
	/// operator, which defines FlipFlop.
	/// </summary>
	internal class FlipFlopRecognizer
	{
		/// <summary>
		/// The recognizer holds its current state across calls, so one instance serves one token
		/// scan; a later call resumes from the state the earlier one left.
		/// </summary>
		public FlipFlopRecognizer(IFLDAwlToTree tree, AwlToken token)
        {
		    m_tree = tree;
		    m_token = token;
		}

	    /// <summary>
	    /// Displacement is relative to the token's own instruction index; the scan walks forward
	    /// one instruction at a time until a state reports terminal.
	    /// </summary>
	    internal AwlTokenType RecognizeFlipFlopForward(int displacement, AwlOperator targetOp)
        {
            // If an earlier scan already registered this instruction as the second operator of a
            // flip-flop, it is answered at once without scanning again.
            if (m_curState.IsCurrent2ndOperator(m_token, m_tree, out m_curState))
            {
                return (m_curState as TerminalState).returnType(targetOp);
            }

            // Converts the relative displacement to an absolute instruction index, e.g. token at
            // 40 with displacement 1 starts the scan at 41.
            displacement += m_token.InstructionIndex;

            bool conditionBreak = false;
            int bracketDepth = 0;

            while(!conditionBreak)
			{
			    // Stays null outside the instruction range, which every state treats as end of the
			    // rung and so ends the loop.
			    AwlToken displacedToken = null;

			    // to not collide with Debug assertions from Awl-Model, check this condition first
				if (displacement > 0 && displacement < m_tree.InstructionCount)
				{
					displacedToken = new AwlToken(m_tree, displacement);
				}

                // increment or decrement bracketDeep if a bracket comes
                if (displacedToken != null && displacedToken.Instruction != null)
                {
                    if (m_tree.IsOpenBracket(displacedToken.Instruction.Operation))
                    {
                        bracketDepth++;
                    }

                    if (m_tree.IsCloseBracket(displacedToken.Instruction.Operation))
                    {
                        bracketDepth--;
                    }
                }

                // Only R or S outside brackets may pair with the token; an R or S nested inside an
                // open bracket is not taken as the corresponding operator.
                bool inBrackets = bracketDepth > 0;

                // The loop relies on a terminal state being reached; the out parameter replaces
                // the current state on every step.
                conditionBreak = m_curState.HandleToken(m_token, displacedToken, m_tree, targetOp, inBrackets, out m_curState);

                displacement++;
			}

			// check terminal state and return result
		    return (m_curState as TerminalState).returnType(targetOp);
		}


        #region "StateMachine"
		/// <summary>
		/// All the 2 states know two methods:
		/// a) HandleToken() (to control the logic)
		/// b) ChangeState() (to change to another state)
		/// </summary>
        internal abstract class BaseState
        {
            /// <summary>
            /// Returns true once the machine has reached a terminal state, which stops the scanning
            /// loop.
            /// </summary>
            internal abstract bool HandleToken(AwlToken current, AwlToken next, IFLDAwlToTree tree, AwlOperator targetOp,
                bool inBrackets, out BaseState newState);

            internal virtual bool IsTerminal
            {
                get { return false; }
            }

            #region "Changes State"

            /// <summary>
            /// The cause token is accepted but not used; only the new state is assigned.
            /// </summary>
            protected void ChangeState(AwlToken cause, out BaseState curState, BaseState newState)
            {
                curState = newState;
            }

            #endregion

            #region "Identification of special cases"

            /// <summary>
            /// Registered second-operator indexes live on the tree, so the result is shared by
            /// every recognizer working on the same tree.
            /// </summary>
            internal bool IsCurrent2ndOperator(AwlToken current, IFLDAwlToTree tree, out BaseState newState)
            {
                newState = this;
                bool cond = false;

                if (tree.Flipflop2ndOperatorInstructionIndexes.Contains(current.InstructionIndex))
                {
                    // Instruction is already contained in dictionary. This indicates the found FlipFlop
                    ChangeState(current, out newState, new IsFlipFlopTerminal_State4(tree, current));
                    // we don't break the condition here, because tree keeps some statements pending, so all pending statements should be
                    // deleted since they belong to this FlipFlop
                    cond = true;
                }
                return cond;
            }

            /// <summary>
            /// Assumes the token has an instruction with a reference; a BLD whose constant operand
            /// equals 102 marks a coil element here.
            /// </summary>
            internal bool IsCoilBld(AwlToken token)
            {
                return (AwlToken.GetOperandConstantValue(token.Instruction.Reference.Operand) == 102);
            }

            #endregion

            #region "Helper methods"

            /// <summary>
            /// A tab operand is one the tree has already seen; the caller must ensure the
            /// instruction has an operand.
            /// </summary>
            protected bool OperandIsTabOp(AwlToken displacedToken, IFLDAwlToTree tree)
            {
                return tree.TabOperandHasBeenSeen(displacedToken.Instruction.Reference.Operand);
            }
            #endregion

        }


        /// <summary>
        /// Initial state. Search for the 1st Operator, followed by logic which could end up in Flipflop
        /// This could be tab operands as well as operands which where not seen yet.
        /// </summary>
        internal class Found1stOperatorFollowedByLogic_State1 : BaseState
        {
            #region Members

            #endregion

            /// <summary>
            /// A and S/R are the only ways forward from the start; anything else leaves the state
            /// unchanged and the scan moves on.
            /// </summary>
            internal override bool HandleToken(AwlToken current, AwlToken displacedToken, IFLDAwlToTree tree, AwlOperator targetOp, bool inBrackets, out BaseState newState)
            {
                newState = this;

                if (displacedToken == null || displacedToken.Instruction == null)
                {
                    ChangeState(displacedToken, out newState, new IsRSCoilTerminal_State5());
                    #region "Sonderbehandlung Scoil und Rcoil"
																		// s-coil/r-coil terminates with either sth like that
// A      o10.1    // !
// =      o10.1    // !
                    // we have o10.1 as first operand, we do not know what comes next, so it is a r-/s-coil. terminate
                    return newState.IsTerminal;
                    #endregion
                }

                // The instruction is known to be non-null here, so its operation can be read
                // directly.
                switch(displacedToken.Instruction.Operation)
                {
                    #region "AwlOperators which could terminate in a FlipFlop"
                case AwlOperator.A :
                case AwlOperator.AN :
                case AwlOperator.O :
                case AwlOperator.ON :
                case AwlOperator.X :
                case AwlOperator.XN :
                    // Logic on an operand not seen before keeps the state, as only a tab operand
                    // can start the flip-flop pattern.
                    if (!displacedToken.Instruction.HasOperand || !OperandIsTabOp(displacedToken, tree))
                    {
                        break;
                    }

                    ChangeState(displacedToken, out newState, new Found1stTabOperand_State2());

                    break;
                    #endregion

                    #region "Corresponding operator"
                case AwlOperator.R :
                case AwlOperator.S :
                    bool corr = false;
                    if (!inBrackets)
                    {
                        // CheckCorresponding sets corr only when the displaced R or S matches the
                        // current token for the target operator.
                        current.CheckCorresponding(displacedToken, targetOp, ref corr);
                    }
                    if (corr)
                    {
                        // it is Flipflop!
                        ChangeState(displacedToken, out newState, new IsFlipFlopTerminal_State4(tree, displacedToken));
                    }
                    break;
                    #endregion

                default:                                // all the other stuff: no flipFlop
                    break;
                }
                return newState.IsTerminal;
            }



        }



        /// <summary>
        /// If we found a 1st tab-operand, the search-algorithm tries to find the corresponding 2nd operator
        /// If no corresponding operator was found, the FlipFlop-operator is interpreted as operand instead
        /// of operator.
        /// </summary>
        internal class Found1stTabOperand_State2 : BaseState
        {
            #region Members

            #endregion

            internal override bool IsTerminal
            {
                get { return false; }
            }

            /// <summary>
            /// Stays here through ordinary logic until an R/S match, a local-bit assignment, a coil
            /// BLD or another tab operand decides the result.
            /// </summary>
            internal override bool HandleToken(AwlToken current, AwlToken displacedToken, IFLDAwlToTree tree , AwlOperator targetOp, bool inBrackets, out BaseState newState)
            {
                newState = this;

                if (displacedToken == null || displacedToken.Instruction == null)
                {
                    ChangeState(displacedToken, out newState, new IsRSCoilTerminal_State5());
                    #region "Sonderbehandlung Scoil und Rcoil"
																		// s-coil/r-coil terminates with
// A      o10.1    // !
// =      o10.1    // !
                    // we have o10.1 as first operand, we do not know what comes next, so it is a r-/s-coil. terminate
                    return newState.IsTerminal;
                    #endregion
                }

                switch(displacedToken.Instruction.Operation)
                {
                    #region "AwlOperators, which could be implicated in another Flipflop or e.g. boolean expression"
                case AwlOperator.A :
                case AwlOperator.AN :
                    // A second tab operand after the first means the first was a coil operand, so
                    // the result is an S or R coil.
                    if (displacedToken.Instruction.HasOperand
                        && OperandIsTabOp(displacedToken, tree))
                    {
                        // we have recognized an pattern like "A(  A   T1    )  =     X1" which does
                        // not proceed in a boolean expression. We have found the first ")". Next
                        // expected statement is either any other LL-Operator with operand which is
                        // tab operand or an "("
                        ChangeState(displacedToken, out newState, new IsRSCoilTerminal_State5());
                    }
                    break;
                    #endregion

                    #region "Assignment to a local bit terminates FlipFlop-Detection"
                case AwlOperator.Assign :
                    // Assumes a node with a tree reference exists whenever an assignment has an
                    // operand.
                    if (displacedToken.Instruction.HasOperand
                        && displacedToken.Node.TreeReference.IsLBit())
                    {
                        ChangeState(displacedToken, out newState, new IsRSCoilTerminal_State5());
                    }
                    break;
                    #endregion

                    #region "Special case for Element 2 of Scoil bzw. Rcoil"
                case AwlOperator.BLD:
                    if (IsCoilBld(displacedToken))
                    {
                        ChangeState(displacedToken, out newState, new IsRSCoilTerminal_State5());
                    }
                    break;
                    #endregion

                    #region "Corresponding operator"
                case AwlOperator.R :
                case AwlOperator.S :
                    #endregion
                    bool corr = false;
                    if (!inBrackets)
                    {
                        current.CheckCorresponding(displacedToken, targetOp, ref corr);
                    }
                    if (corr)
                    {
                        // The match is not final yet; the next instruction decides whether this R
                        // or S really is a flip-flop operator.
                        ChangeState(displacedToken, out newState, new Found1stTabAnd2ndOperator_State3(displacedToken));
                    }
                    break;

                default:                                        // all the other stuff dont match
                    break;
                }
                return newState.IsTerminal;
            }
        }




        /// <summary>
        /// Waas initially second searched state. Now we know that it is a tab-operand followed by a bracket
        /// or something, so we need to verify whether next stuff is also a tab operand. The first tab operand
        /// is contained in current parameter and the bracket is contained in tokenOf2ndOperatortoBeConfirmed
        /// </summary>
        internal class Found1stTabAnd2ndOperator_State3 : BaseState
        {
            #region Members

            private AwlToken m_tokenOf2ndOperator;

            #endregion

            internal Found1stTabAnd2ndOperator_State3(AwlToken tokenOf2ndOperatortoBeConfirmed)
            {
                m_tokenOf2ndOperator = tokenOf2ndOperatortoBeConfirmed;
            }

            /// <summary>
            /// Set to the coil result first so any path that does not reach a flip-flop decision
            /// falls back to a coil.
            /// </summary>
            internal override bool HandleToken(AwlToken current, AwlToken displacedToken, IFLDAwlToTree tree, AwlOperator targetOp, bool inBrackets, out BaseState newState)
            {
                ChangeState(displacedToken, out newState, new IsRSCoilTerminal_State5());

                if (displacedToken == null || displacedToken.Instruction == null)
                {
                    ChangeState(displacedToken, out newState, new IsRSCoilTerminal_State5());
                    #region "Sonderbehandlung Scoil und Rcoil"
																		// s-coil/r-coil terminates with
// A      o10.1    // !
// =      o10.1    // !
                    // we have o10.1 as first operand, we do not know what comes next, so it is a r-/s-coil. terminate
                    return newState.IsTerminal;
                    #endregion
                }

                AwlOperator op = displacedToken.Instruction.Operation;

                // Exactly one instruction after the candidate R or S is examined, so this state
                // always ends in a terminal state.
                switch(op)
                {
                    #region "Der Folgeoperator is ein LL-Operator mit TabOperand oder nicht, also der Ursprungsoperator ist ein Operand und damit ungültig für Flipflop"
                case AwlOperator.A :
                case AwlOperator.AN :
                case AwlOperator.O :
                case AwlOperator.ON :
                case AwlOperator.X :
                case AwlOperator.XN :
                    if (displacedToken.Instruction.HasOperand
                        && OperandIsTabOp(displacedToken, tree))
                    {
                        ChangeState(displacedToken, out newState, new IsRSCoilTerminal_State5());
                    }
                    else
                    {
                        // Logic on a new operand after the candidate confirms it as the
                        // flip-flop's second operator.
                        ChangeState(displacedToken, out newState, new IsFlipFlopTerminal_State4(tree, m_tokenOf2ndOperator));
                    }
                    break;
                    #endregion

                    #region "Der Folgeoperator ist etwas was definitiv erlaubt ist"
                case AwlOperator.OpenBracket :
                case AwlOperator.OpenBracketNeg :
                    ChangeState(displacedToken, out newState, new IsFlipFlopTerminal_State4(tree, m_tokenOf2ndOperator));
                    break;
                    #endregion

                    #region "Sonderbehandlung Scoil und Rcoil"
                case AwlOperator.CloseBracket :
                    ChangeState(displacedToken, out newState, new IsFlipFlopTerminal_State4(tree, m_tokenOf2ndOperator));
                    break;
                    #endregion

                default:
                    ChangeState(displacedToken, out newState, new IsRSCoilTerminal_State5());
                    break;
                }
                return newState.IsTerminal;
            }
        }



        /// <summary>
        /// Base class for all terminal states. They all have the
        /// ISTERMINAL property set to 1
        /// </summary>
        internal abstract class TerminalState : BaseState
        {
            internal TerminalState()
            {
            }

            /// <summary>
            /// Terminal states swallow further tokens and always report true, so the loop stops at
            /// the next step.
            /// </summary>
            internal override bool IsTerminal
            {
                get { return true; }
            }

            internal override bool HandleToken(AwlToken current, AwlToken displacedToken , IFLDAwlToTree tree, AwlOperator targetOp, bool inBrackets, out BaseState newState)
            {
                newState = this;
                return true;
            }

            internal abstract AwlTokenType returnType(AwlOperator targetOp);
        }


        /// <summary>
        /// A Flipflop was recognized as possible second operator, so returned is
        /// the corresponding AwltokenType (either R or S)
        /// </summary>
        internal class IsFlipFlopTerminal_State4 : TerminalState
        {
            /// <summary>
            /// Records the second operator's index on the tree once, so later scans of that
            /// instruction hit the shortcut in IsCurrent2ndOperator.
            /// </summary>
            internal IsFlipFlopTerminal_State4(IFLDAwlToTree tree, AwlToken TokenOf2ndOperator)
            {
                if (!tree.Flipflop2ndOperatorInstructionIndexes.Contains(TokenOf2ndOperator.InstructionIndex))
                {
                    tree.Flipflop2ndOperatorInstructionIndexes.Add(TokenOf2ndOperator.InstructionIndex);
                }
            }

            /// <summary>
            /// Any target other than R yields S, including targets that are neither R nor S.
            /// </summary>
            internal override AwlTokenType returnType(AwlOperator targetOp)
            {
                if (targetOp != AwlOperator.R)
                {
                    return AwlTokenType.S;
                }
                return AwlTokenType.R;
            }
        }

        internal class IsRSCoilTerminal_State5 : TerminalState
        {
            internal IsRSCoilTerminal_State5()
            {
            }

            /// <summary>
            /// Any target other than R yields Scoil.
            /// </summary>
            internal override AwlTokenType returnType(AwlOperator targetOp)
            {
                if (targetOp != AwlOperator.R)
                {
                    return AwlTokenType.Scoil;
                }
                return AwlTokenType.Rcoil;
            }
        }
        #endregion

        private IFLDAwlToTree  m_tree;
        private AwlToken m_token;

        /// <summary>
        /// Starts in the initial search state; it is never reset, so reuse continues from the last
        /// state reached.
        /// </summary>
        private BaseState m_curState     = new Found1stOperatorFollowedByLogic_State1();
	}
}
