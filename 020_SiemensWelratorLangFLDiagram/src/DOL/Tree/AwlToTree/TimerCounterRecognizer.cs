/*
 * Decides whether the instructions after a given token in an IFLDAwlToTree form a box or a coil,
 * returning one of the two AwlTokenType values passed to the constructor. RecognizeTimerForward
 * scans forward directly, reacting to tab operands, timer operators, end of rung and bracket
 * patterns after S. RecognizeCounterForward instead runs a small state machine: each instruction
 * goes to the current state's HandleToken, which may swap in a new state, until a terminal state
 * is reached; IsCoilTerminal_State4 yields the coil type and the other terminal the box type.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Tree.AwlToTree
{
	/// <summary>
	/// Helper class to recognize Timer/Counter indirectly. First step is to
	/// try find corresponding closing operator.
	/// </summary>
	internal class TimerCounterRecognizer
	{
		/// <summary>
		/// Both scans measure their start from token.InstructionIndex; boxType and coilType are the
		/// only values the recognizers return.
		/// </summary>
		public TimerCounterRecognizer(IFLDAwlToTree tree, AwlToken token, AwlTokenType boxType, AwlTokenType coilType)
        {
		    m_tree = tree;
		    m_token = token;
		    m_boxType = boxType;
		    m_coilType = coilType;
		}

		/// <summary>
		/// displacement is relative to m_token, so a token at index 10 with displacement 1 starts
		/// the scan at 11. Tab operands only set a flag and are skipped; the first timer operator
		/// or end of rung decides, giving the coil type if a tab operand came before it and the box
		/// type otherwise.
		/// </summary>
		internal AwlTokenType RecognizeTimerForward(int displacement)
        {
            displacement += m_token.InstructionIndex;		// Absolute index of token

            bool tabOperandFound = false;

	        // Index 0 is never examined because the lower bound is strictly greater than zero.
	        while (displacement > 0 && displacement < m_tree.InstructionCount)
	        {
		        AwlToken token = GetAwlToken(displacement);
		        if (token == null)
		        {
			        return m_coilType;
		        }

		        if (IsTabOperandToken(token))
		        {
			        tabOperandFound = true;
			        displacement++;
			        continue;
		        }
		        
		        // IsEndOfRung is also true for a token without Instruction, so such a token
		        // returns here before the S check below reads its Operation.
		        if (IsTimerToken(token) || IsEndOfRung(token))					// Get timers that are not parameters
                {
	                return tabOperandFound ? m_coilType : m_boxType;
                }

                else if (token.Instruction.Operation == AwlOperator.S)		// Check for s_coil pattern
                {
                    // After an S the next one to four instructions are compared with fixed bracket
                    // sequences; for example S, CloseBracket, CloseBracket returns the box type.
                    // If fewer than two instructions follow, the coil type is returned; a missing
                    // t4 or t5 only makes the patterns that need it fail.
                    AwlToken t2 = GetAwlToken(displacement + 1);
                    AwlToken t3 = GetAwlToken(displacement + 2);

                    if (t2 == null || t3 == null)
                    {
	                    return m_coilType;
                    }

                    if (t2.Instruction.Operation == AwlOperator.CloseBracket &&
                        t3.Instruction.Operation == AwlOperator.CloseBracket)	// If so, then there must be a timer box
                    {
                        return m_boxType;
                    }
                    
					// This won't catch every notted possibility (more than two consecutive nots
					// will throw everything off).
                    AwlToken t4 = GetAwlToken(displacement + 3);

                    // Matches S, OpenBracket, CloseBracketNeg, CloseBracket; the next check
                    // matches S, CloseBracket, OpenBracketNeg, CloseBracketNeg.
                    if (t2.Instruction.Operation == AwlOperator.OpenBracket	   &&
                        t3.Instruction.Operation == AwlOperator.CloseBracketNeg &&
                        t4 != null && t4.Instruction.Operation == AwlOperator.CloseBracket)
                    {
                        return m_boxType;
                    }

                    if (t2.Instruction.Operation == AwlOperator.CloseBracket   &&
                        t3.Instruction.Operation == AwlOperator.OpenBracketNeg  &&
                        t4 != null && t4.Instruction.Operation == AwlOperator.CloseBracketNeg)
                    {
                        return m_boxType;
                    }
                    
                    AwlToken t5 = GetAwlToken(displacement + 4);

                    // Four-instruction variant: S, OpenBracket, CloseBracketNeg, OpenBracketNeg,
                    // CloseBracketNeg.
                    if (t2.Instruction.Operation == AwlOperator.OpenBracket	   &&
                        t3.Instruction.Operation == AwlOperator.CloseBracketNeg &&
                        t4 != null && t4.Instruction.Operation == AwlOperator.OpenBracketNeg     &&
                        t5 != null && t5.Instruction.Operation == AwlOperator.CloseBracketNeg)
                    {
                        return m_boxType;
                    }
                }
		        // Any other instruction, including an S that matched no pattern, is passed over.
		        displacement++;
            }

            // Reached when the scan leaves the instruction range without meeting a timer operator
            // or end of rung.
            return m_coilType;
        }

		/// <summary>
		/// Returns null for indexes outside 0 to InstructionCount - 1, so callers can probe
		/// neighbours of an index near either end without their own range checks.
		/// </summary>
		internal AwlToken GetAwlToken(int index)
		{
			if (index < 0 || index >= m_tree.InstructionCount)		// Different functions specify different bounds
			{
				return null;
			}

			return new AwlToken(m_tree, index);
		}

	    /// <summary>
	    /// True only for the five timer operators listed; a null token or instruction gives false.
	    /// </summary>
	    internal static bool IsTimerToken(AwlToken token)
        {
            if (token?.Instruction?.Operation != null)
            {
                switch (token.Instruction.Operation)
                {
                    case AwlOperator.TimerS5:
                    case AwlOperator.TimerIEC:
                    case AwlOperator.TimerSimatic:
                    case AwlOperator.TimerSimaticPlus:
                    case AwlOperator.TimerSimaticMinus:
                        return true;
                }
            }
            return false;
        }
        
        /// <summary>
        /// Here displacement is an absolute index, not relative to m_token. True when the
        /// instruction two before it is OpenBracket and the instruction at it or right after it has
        /// a tab operand; for index 12 that checks 10 for OpenBracket and 12 or 13 for a tab
        /// operand.
        /// </summary>
        internal bool IsPossibleTimerCoil(int displacement)
        {
            AwlToken t1 = GetAwlToken(displacement - 2);
            AwlToken t2 = GetAwlToken(displacement);
            AwlToken t3 = GetAwlToken(displacement + 1);

            return t1 != null && t1.Instruction.Operation == AwlOperator.OpenBracket
                && (IsTabOperandToken(t2) || IsTabOperandToken(t3));
        }

	    /// <summary>
	    /// False when the token, instruction, reference or operand is missing; otherwise the tree
	    /// decides whether the operand was seen as a tab operand.
	    /// </summary>
	    internal bool IsTabOperandToken(AwlToken token)
	    {
		    if (token?.Instruction?.Reference?.Operand == null)
		    {
			    return false;
		    }

		    return m_tree.TabOperandHasBeenSeen(token.Instruction.Reference.Operand);
	    }

		/// <summary>
		/// displacement is relative as in RecognizeTimerForward, and targetOp is fixed to
		/// BinaryResult. Example: an A with a tab operand, then BinaryResult, then CloseBracket
		/// moves through State1, State2, State5 and the box terminal, and the box type is returned.
		/// </summary>
		internal AwlTokenType RecognizeCounterForward(int displacement)
        {
			displacement += m_token.InstructionIndex;
			bool conditionBreak = false;
			AwlOperator targetOp = AwlOperator.BinaryResult;

			// The loop ends only on a terminal state; every non-terminal state turns the null
			// token produced outside the range into IsCoilTerminal_State4, so the scan stops at
			// the end of the instructions.
			while(!conditionBreak)
			{
				AwlToken displacedToken = null;

				// to not collide with Debug assertions from Awl-Model, check this condition first
                if (displacement > 0 && displacement < m_tree.InstructionCount)
				{
					displacedToken = new AwlToken(m_tree, displacement);
				}

				// m_curState is kept on the instance and not reset, so a second call starts in the
				// terminal state reached before and returns the first call's result.
				conditionBreak = m_curState.HandleToken(m_token, displacedToken, m_tree, targetOp, out m_curState);

				displacement++;
			}

            // The only other terminal state, IsBoxTerminal_State3, maps to the box type.
            AwlTokenType terminalState = (m_curState is IsCoilTerminal_State4) ? m_coilType : m_boxType;

            return terminalState;
		}

		/// <summary>
		/// True for a missing token or instruction and for a BLD whose operand passes IsCoilBld;
		/// every other instruction, including a BLD with another value, is not an end of rung.
		/// </summary>
		internal static bool IsEndOfRung(AwlToken token)
		{
			bool isEndOfRung = false;
			if(token == null || token.Instruction == null)
			{
				isEndOfRung = true;
			}
			else if(token.Instruction.Operation == AwlOperator.BLD)
			{
				if(IsCoilBld(token))
				{
					isEndOfRung = true;
				}
			}
			return isEndOfRung;
		}

		/// <summary>
		/// Reads the operand without null checks; IsEndOfRung calls it only after the operation is
		/// known to be BLD.
		/// </summary>
		private static bool IsCoilBld(AwlToken token)
		{
			return (AwlToken.GetOperandConstantValue(token.Instruction.Reference.Operand) == 102);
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
            /// Each implementation returns true exactly when the state it leaves in newState is
            /// terminal, which is what stops the loop in RecognizeCounterForward.
            /// </summary>
            internal abstract bool HandleToken(AwlToken current, AwlToken next, IFLDAwlToTree tree, AwlOperator targetOp, out BaseState newState);

            internal virtual bool IsTerminal
            {
                get { return false; }
            }

            #region "Changes State"

            /// <summary>
            /// cause is not used; the new state is only written to the out parameter.
            /// </summary>
            protected void ChangeState(AwlToken cause, out BaseState curState, BaseState newState)
            {
                curState = newState;
            }

            #endregion

            #region "Identification of special cases"

            internal bool IsCoilBld(AwlToken token)
            {
                return (AwlToken.GetOperandConstantValue(token.Instruction.Reference.Operand) == 102);
            }

            #endregion

            #region "Helper methods"

            /// <summary>
            /// Reads Reference.Operand without null checks, so callers test HasOperand first.
            /// </summary>
            protected bool OperandIsTabOp(AwlToken displacedToken, IFLDAwlToTree tree)
            {
                return tree.TabOperandHasBeenSeen(displacedToken.Instruction.Reference.Operand);
            }
            #endregion

        }


        /// <summary>
        /// Initial state. Search for the 1st Operator, followed by logic which could end up in Timer
        /// First tab operand could theoretically happen if operators are swapped, 
		/// so logic is (but most cases: from 1st schema => 2nd schema)
        /// </summary>
		internal class Found1stOperatorFollowedByLogic_State1 : BaseState
		{

			/// <summary>
			/// Stays in this state for every instruction except an A-family operator with a tab
			/// operand, which leads to State2, and the target operator, which leads straight to the
			/// box terminal; the constant A-family cases are matched before the targetOp guard.
			/// </summary>
			internal override bool HandleToken(AwlToken current, AwlToken displacedToken, IFLDAwlToTree tree, AwlOperator targetOp, out BaseState newState)
			{
				newState = this;

				if (displacedToken == null || displacedToken.Instruction == null)
				{
					ChangeState(displacedToken, out newState, new IsCoilTerminal_State4());
					return newState.IsTerminal;
				}

				switch(displacedToken.Instruction.Operation)
				{
					#region "AwlOperators which could terminate in a Timer"
					case AwlOperator.A :
					case AwlOperator.AN :
					case AwlOperator.O :
					case AwlOperator.ON :
					case AwlOperator.X :
					case AwlOperator.XN :
						if (!displacedToken.Instruction.HasOperand || !OperandIsTabOp(displacedToken, tree))
						{
							break;
						}

						ChangeState(displacedToken, out newState, new Found1stTabOperand_State2());

						break;
					#endregion

					#region "targetOperator"
					case var _ when displacedToken.Instruction.Operation == targetOp:

						ChangeState(displacedToken, out newState, new IsBoxTerminal_State3());
						break;
                 	#endregion

					default:                                // all the other stuff: no timer
						break;
				}
				return newState.IsTerminal;
			}
		}



        /// <summary>
        /// If we found a 1st tab-operand, the search-algorithm tries to find the coil with ")"
        /// If no corresponding operator was found, lad coil is interpreted as () italic coil instead of ()
        /// </summary>
		internal class Found1stTabOperand_State2 : BaseState
		{
			internal override bool IsTerminal
			{
				get { return false; }
			}

			/// <summary>
			/// Guards are tried in order: A or AN with a tab operand ends in a coil, and any other
			/// A or AN is skipped without further checks. A coil BLD also ends in a coil. The
			/// target operator leads to State5 when it is BinaryResult, as RecognizeCounterForward
			/// always passes, and to the box terminal otherwise.
			/// </summary>
			internal override bool HandleToken(AwlToken current, AwlToken displacedToken, IFLDAwlToTree tree , AwlOperator targetOp, out BaseState newState)
			{
				newState = this;

				if (displacedToken == null || displacedToken.Instruction == null)
				{
					ChangeState(displacedToken, out newState, new IsCoilTerminal_State4());
					return newState.IsTerminal;
				}

				switch(displacedToken.Instruction.Operation)
				{
					#region "Terminate tab machine, use italic coil instead of (coil)"

					case var _ when displacedToken.Instruction.Operation == AwlOperator.A
							|| displacedToken.Instruction.Operation == AwlOperator.AN:
						if (displacedToken.Instruction.HasOperand && OperandIsTabOp(displacedToken, tree))
						{
							ChangeState(displacedToken, out newState, new IsCoilTerminal_State4());
						}
						break;

					case var _ when TimerCounterRecognizer.IsEndOfRung(displacedToken):
						ChangeState(displacedToken, out newState, new IsCoilTerminal_State4());
						break;
					#endregion

					#region "targetOperator"
					case var _ when displacedToken.Instruction.Operation == targetOp:
						if (targetOp == AwlOperator.BinaryResult)
						{
							ChangeState(displacedToken, out newState, new Found2ndCounterOperator_State5());
						}
						else
						{
							ChangeState(displacedToken, out newState, new IsBoxTerminal_State3());
						}
						break;
					#endregion

					default:                                        // Any other instructions
						break;
				}
				return newState.IsTerminal;
			}
		}



        /// <summary>
        /// Waas initially second searched state. Now we know that it is a tab-operand followed by a coil operator or whatever
        /// We need to verify if next stuff is termination for subsequent counter operators
        /// This can be either the next coil/operator or the tab-operand of a counter parameter 
        /// Possibilities: 
        /// ()...() // BLD 0 condition
        /// ( CU|CD...)
        /// ( CU|CD) 
        /// </summary>
		internal class Found2ndCounterOperator_State5 : BaseState
		{
			internal override bool IsTerminal
			{
				get { return false; }
			}

			/// <summary>
			/// An A-family operator with a tab operand or an end of rung means a coil, and
			/// OpenBracket or CloseBracket means a box. Anything else, including an A-family
			/// operator without a tab operand or a negated bracket, keeps this state waiting.
			/// </summary>
			internal override bool HandleToken(AwlToken current, AwlToken displacedToken, IFLDAwlToTree tree, AwlOperator targetOp, out BaseState newState)
			{
				newState = this;

				if (displacedToken == null || displacedToken.Instruction == null)
				{
					ChangeState(displacedToken, out newState, new IsCoilTerminal_State4());
					return newState.IsTerminal;
				}

				switch(displacedToken.Instruction.Operation)
				{
					#region "Check if it is new operator for parameter"
					case var _ when displacedToken.Instruction.Operation == AwlOperator.A 
						|| displacedToken.Instruction.Operation == AwlOperator.AN
						|| displacedToken.Instruction.Operation == AwlOperator.O 
						|| displacedToken.Instruction.Operation == AwlOperator.ON
						|| displacedToken.Instruction.Operation == AwlOperator.X 
						|| displacedToken.Instruction.Operation == AwlOperator.XN:
						if (displacedToken.Instruction.HasOperand && OperandIsTabOp(displacedToken, tree))
						{
							ChangeState(displacedToken, out newState, new IsCoilTerminal_State4());
						}
						break;
					#endregion

					#region "It is a bracket"
					case var _ when displacedToken.Instruction.Operation == AwlOperator.OpenBracket 
						|| displacedToken.Instruction.Operation == AwlOperator.CloseBracket:
		                ChangeState(displacedToken, out newState, new IsBoxTerminal_State3());
			            break;
					#endregion  

					#region "End of rung"
					case var _ when TimerCounterRecognizer.IsEndOfRung(displacedToken):
						ChangeState(displacedToken, out newState, new IsCoilTerminal_State4());
						break;
					#endregion
			       
					default:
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

            internal override bool IsTerminal
            {
                get { return true; }
            }

            /// <summary>
            /// Terminal states ignore any further token and keep themselves, so the caller's loop
            /// stops.
            /// </summary>
            internal override bool HandleToken(AwlToken current, AwlToken displacedToken, IFLDAwlToTree tree, AwlOperator targetOp, out BaseState newState)
            {
                newState = this;
                return true;
            }
        }


        /// <summary>
        /// A Box was recognized
        /// </summary>
        internal class IsBoxTerminal_State3 : TerminalState
        {
            internal IsBoxTerminal_State3()
            {
            }
        }

		/// <summary>
		/// A coil was recognized (as second or more state)
		/// </summary>
		internal class IsCoilTerminal_State4 : TerminalState
		{
			internal IsCoilTerminal_State4()
			{
			}
		}

		#endregion

		private IFLDAwlToTree  m_tree;
		private AwlToken m_token;

		/// <summary>
		/// Starting state for RecognizeCounterForward, replaced as the state machine advances.
		/// </summary>
		private BaseState m_curState     = new Found1stOperatorFollowedByLogic_State1();
		/// <summary>
		/// Undef only until the constructor stores the caller's values.
		/// </summary>
		private AwlTokenType m_coilType  = AwlTokenType.Undef;
		private AwlTokenType m_boxType   = AwlTokenType.Undef;
	}
}
