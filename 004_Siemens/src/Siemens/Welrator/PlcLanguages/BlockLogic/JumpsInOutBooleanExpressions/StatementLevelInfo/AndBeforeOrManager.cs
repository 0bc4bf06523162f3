using System;
using System.Collections.Generic;
using Siemens.Welrator.PlcLanguages.BlockLogic.JumpsInOutBooleanExpressions.Extensions;
using Siemens.Welrator.PlcLanguages.BlockLogic.JumpsInOutBooleanExpressions.Interfaces;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.JumpsInOutBooleanExpressions.StatementLevelInfo
{
    /// <summary>
    /// <see cref="AndBeforeOrManager"/> is a class which is to determine, 
    /// if an AwlStatement is managed by an AND before OR operation.
    /// </summary>
    internal class AndBeforeOrManager : IAndBeforeOrManager
    {
        #region Data
        /// <summary>
        /// Counter for number of open bracket operations.
        /// </summary>
        private int m_CurrentLevel;
        /// <summary>
        /// Dictionary containing the relationship between the statement level and the OR state.
        /// TRUE if in OR operation.
        /// </summary>
        private readonly IDictionary<int, bool> m_LevelToOR;
        /// <summary>
        /// Flag showing, if the next viable <see cref="IAwlStatement"/> would cause an OR stack level boundary.
        /// </summary>
        private bool m_IsNextStatementBreakingOR;
        /// <summary>
        /// Flag showing, if the next viable <see cref="IAwlStatement"/> begins an OR stack level.
        /// </summary>
        private bool m_NextStatementSetToOR;
        /// <summary>
        /// Dictionary containing the relationship between a IStatement and the OR state.
        /// TRUE if in OR operation.
        /// </summary>
        private IDictionary<UniqueStatementId, bool> m_OR_in_Use;
        /// <summary>
        /// <see cref="AndBeforeOrManager"/> is a class which is to determine, 
        /// if an AwlStatement is managed by an AND before OR operation.
        /// </summary>
        public AndBeforeOrManager()
        {
            m_LevelToOR = new Dictionary<int, bool>();
            m_OR_in_Use = new Dictionary<UniqueStatementId, bool>();
        }
        /// <summary>
        /// Gets the OR stack states.
        /// </summary>
        /// <value>The OR stack states.</value>
        public IDictionary<UniqueStatementId, bool> ORStates
        {
            get
            {
                return m_OR_in_Use;
            }
            set
            {
                // Assigning null installs an empty map, so the getter never returns null.
                m_OR_in_Use = value ?? new Dictionary<UniqueStatementId, bool>();
            }
        }
        /// <summary>
        /// Gets a value indicating whether the last managed jump was in OR stack level.
        /// </summary>
        /// <value>
        /// <c>true</c> if the last managed jump was in or; otherwise, <c>false</c>.
        /// </value>
        public bool LastManagedJumpWasInOR { get; private set; }
        /// <summary>
        /// Gets the number of open bracket operations.
        /// </summary>
        /// <value>The number of open bracket operations.</value>
        public int CurrentBracketStackLevel
        {
            get
            {
                return m_CurrentLevel;
            }
        }
        #endregion Data

        #region Management
        /// <summary>
        /// Calculates if the target AwlStatement is managed by an AND before OR operation. It is to remember, that current ORManager implementation is valid for
        /// virtual ( OR ( OR ... )) states only. Therefore further states are in OR operation as soon as the condition is satisfied for one virtual OR stack.
        /// It also memorizes the current state.
        /// </summary>
        /// <param name="statement">The next <see cref="IAwlStatement"/> which has to be checked.</param>
        /// <returns>
        /// True, if AND before OR operation.
        /// </returns>
        /// <exception cref="ArgumentNullException"><paramref name="statement"/> mustn't be null.</exception>
        public bool CalculateAndBeforeOR(IAwlStatement statement)
        {
            if (statement == null)
            {
                throw new ArgumentNullException(nameof(statement));
            }

            // A flag raised by the previous statement is applied only now, so that statement kept
            // its own OR state and the break takes effect from this statement on.
            if (IsNextStatementBreakingOR())
            {
                m_IsNextStatementBreakingOR = false;
                m_LevelToOR[m_CurrentLevel] = false;
            }

            // This runs after the break check, so when both flags are set the level ends up in OR.
            if (IsNextStatementSetToOR())
            {
                m_NextStatementSetToOR = false;
                m_LevelToOR[m_CurrentLevel] = true;
            }

            // This seeds a level on first visit, so later reads of the current level always find
            // an entry.
            if (!m_LevelToOR.ContainsKey(m_CurrentLevel))
            {
                m_LevelToOR[m_CurrentLevel] = false;
            }

            // an OR statement sets the state to an in or state
            if (statement.IsAndBeforeOrStatement())
            {
                // An AND-before-OR statement carrying a label keeps an OR level that is already
                // open; without a label it always restarts the level and defers the OR state to
                // the next statement.
                if (statement.HasLabel())
                {
                    if (!IsCurrentLevelInOR())
                    {
                        m_LevelToOR[m_CurrentLevel] = false;
                        m_NextStatementSetToOR = true;
                    }
                }
                else
                {
                    m_LevelToOR[m_CurrentLevel] = false;
                    m_NextStatementSetToOR = true;
                }
            }

            else if (statement.IsJump())
            {
                // The OR state is captured before the level is reset, so callers can still ask
                // whether the jump left an OR context.
                LastManagedJumpWasInOR = IsCurrentLevelInOR();
                m_LevelToOR[m_CurrentLevel] = false;
            }
            // test order is important
            else if (statement.IsORUsingOrBreakingInstruction())
            {
                m_IsNextStatementBreakingOR = true;
            }

            // Bracket handling comes after the OR handling, so the statement that opens a bracket
            // is recorded with the state of the new inner level, which always starts outside OR.
            if (statement.IsOpenBracketOperation())
            {
                AddLevel();
                m_LevelToOR[m_CurrentLevel] = false;
            }
            else if (statement.IsClosingBracketOperation())
            {
                // A closing bracket returns to the outer level's stored OR state, which was kept
                // while the inner level was active.
                ReduceLevel();
            }

            // The state stored for a statement is the one left after its own bracket change. An id
            // seen twice is overwritten by the latest call.
            var isInOR = IsCurrentLevelInOR();
            SetStatementORState(new UniqueStatementId(statement), isInOR);

            return isInOR;
        }
        /// <summary>
        /// Determines whether the specified <see cref="UniqueStatementId"/> is in an OR state.
        /// </summary>
        /// <param name="statement">The <see cref="IStatement"/>.</param>
        /// <returns>
        ///   <c>true</c> if [is statement in or] [the specified statement]; otherwise, <c>false</c>.
        /// </returns>
        public bool IsStatementInOR(UniqueStatementId statement)
        {
            // An unknown statement reads as false rather than throwing.
            m_OR_in_Use.TryGetValue(statement, out bool stmt_or_in_use);
            return stmt_or_in_use;
        }
        #endregion Management

        #region Management helpers
        /// <summary>
        /// Determines whether the next analyzed statement will break the OR stack level.
        /// </summary>
        /// <returns>
        ///   <c>true</c> if [is statement breaking or]; otherwise, <c>false</c>.
        /// </returns>
        public bool IsNextStatementBreakingOR()
        {
            return m_IsNextStatementBreakingOR;
        }
        public bool IsNextStatementSetToOR()
        {
            return m_NextStatementSetToOR;
        }
        /// <summary>
        /// Determines whether the current bracket operation level is an OR level.
        /// </summary>
        /// <returns>
        ///   <c>true</c> if [is current level in or]; otherwise, <c>false</c>.
        /// </returns>
        public bool IsCurrentLevelInOR()
        {
            // A level with no entry reads as not in OR.
            m_LevelToOR.TryGetValue(m_CurrentLevel, out bool isInOr);
            return isInOr;
        }
        /// <summary>
        /// Adds the bracket operation level information.
        /// </summary>
        private void AddLevel()
        {
            m_CurrentLevel++;
        }
        /// <summary>
        /// Reduces the bracket operation level information.
        /// </summary>
        private void ReduceLevel()
        {
            // The level is clamped at zero, so an unmatched closing bracket never makes the level
            // negative.
            if (m_CurrentLevel > 0)
            {
                m_CurrentLevel--;
            }
        }
        /// <summary>
        /// Sets the in OR information for the specified <see cref="IStatement"/>.
        /// </summary>
        /// <param name="statement">The statement.</param>
        /// <param name="orInUse">if set to <c>true</c> [stmt_or].</param>
        private void SetStatementORState(UniqueStatementId statement, bool orInUse)
        {
            m_OR_in_Use[statement] = orInUse;
        }
        #endregion Management helpers
    }
}
