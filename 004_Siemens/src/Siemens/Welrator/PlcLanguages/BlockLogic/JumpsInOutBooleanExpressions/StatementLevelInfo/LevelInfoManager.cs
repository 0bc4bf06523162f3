using System;
using System.Collections.Generic;
using System.Security.Cryptography;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.JumpsInOutBooleanExpressions.StatementLevelInfo
{
    /// <summary>
    /// Level Info Manager - this class mainly stores the statement level information for each statement
    /// to help identify additional JIBE related functionality.
    /// </summary>
    internal class LevelInfoManager
    {
        #region Data
        /// <summary>
        /// The level information of the current statement.
        /// </summary>
        private readonly LevelInfo m_LevelInfo;
        /// <summary>
        /// Dictionary with the association between a statement and its level information
        /// </summary>
        private readonly IDictionary<UniqueStatementId, string> m_StatementsToLevel;
        /// <summary>
        /// Dictionary for storing the relationship between a level info string and its
        /// number of levels used
        /// </summary>
        private readonly IDictionary<string, int> m_LevelInfoStringToLevelNumber;

        /// <summary>
        /// Jumps to labels behind an OR.
        /// </summary>
        private readonly ISet<UniqueStatementId> m_JumpsToLabelAtOr;

        /// <summary>
        /// Used for storing all statements, where a jump over brackets takes place.
        /// </summary>
        private readonly ISet<UniqueStatementId> m_jumpsOverBrackets;

        private LevelInfoDetails m_LevelInfoDetailsAtLabel;

        private readonly RandomNumberGenerator m_RandomLevelGenerator;
        #endregion Data

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="LevelInfoManager"/> class.
        /// </summary>
        public LevelInfoManager()
        {
            m_LevelInfo = new LevelInfo();
            m_StatementsToLevel = new Dictionary<UniqueStatementId, string>();
            m_LevelInfoStringToLevelNumber = new Dictionary<string, int>();
            m_LevelInfoDetailsAtLabel = new LevelInfoDetails();
            m_JumpsToLabelAtOr = new HashSet<UniqueStatementId>();
            m_jumpsOverBrackets = new HashSet<UniqueStatementId>();
            m_RandomLevelGenerator = RandomNumberGenerator.Create();
        }
        #endregion Constructor

        #region LevelInfo Operations
        /// <summary>
        /// Gets the number of levels in level info string.
        /// </summary>
        /// <param name="levelInfoString">The level info string.</param>
        /// <returns></returns>
        public int GetNumberOfLevelsInLevelInfoString(string levelInfoString)
        {
            // An unknown string gives 0 plus 1, which is 1, the same as a string recorded with
            // zero levels in use.
            m_LevelInfoStringToLevelNumber.TryGetValue(levelInfoString, out int levels);
            return levels + 1;
        }
        #endregion LevelInfo Operations

        /// <summary>
        /// The statements after a jump to label, which would be the statement label itself, behind an OR are collected.
        /// </summary>
        public ICollection<UniqueStatementId> JumpsToLabelAtOr
        {
            get
            {
                return m_JumpsToLabelAtOr;
            }
        }


        /// <summary>
        /// The statements after a jump must transit over brackets
        /// </summary>
        public ICollection<UniqueStatementId> JumpsOverBrackets
        {
            get
            {
                return m_jumpsOverBrackets;
            }
        }

        public LevelInfoDetails LevelInfoDetailsAtLabel
        {
            get
            {
                return m_LevelInfoDetailsAtLabel;
            }
            set
            {
                m_LevelInfoDetailsAtLabel = value;
            }
        }

        /// <summary>
        /// Adds a new sublevel by increasing the amount of levels used.
        /// </summary>
        public void AddSubLevel()
        {
            m_LevelInfo.IncrementLevelsUsed();
        }

        /// <summary>
        /// Adds the a statement in the current level to the dictionary storing the information together with the statement as
        /// a key. The information stored represents a string representation of the level information.
        /// </summary>
        /// <param name="statement">The statement.</param>
        public void AddStatement(UniqueStatementId statement)
        {
            // The level count is stored per string, so a string reached again later overwrites the
            // count recorded earlier.
            var levelString = m_LevelInfo.GetLevelString();
            m_StatementsToLevel[statement] = levelString;
            m_LevelInfoStringToLevelNumber[levelString] = m_LevelInfo.LevelsInUse;
        }

        /// <summary>
        /// Adds the statement with a random level information.
        /// </summary>
        /// <param name="statement">The statement.</param>
        public void AddStatementWithRandomLevel(UniqueStatementId statement)
        {
            // 100000 to 999999
            var tmpBytes = new byte[4];
            // Four random bytes are read as a signed int. The remainder keeps the sign and stays
            // within ±899998, so its absolute value plus 100000 lies in 100000..999998.
            m_RandomLevelGenerator.GetBytes(tmpBytes);
            var nr = BitConverter.ToInt32(tmpBytes, 0);
            nr = (Math.Abs(nr % 899999)) + 100000;

            // Only the statement map is written, so a random level has no count entry and reports
            // one level. It will almost never equal another statement's level string, so jumps to
            // or from it fail IsJumpAllowed.
            m_StatementsToLevel[statement] = nr.ToString();
        }

        /// <summary>
        /// To detect jumps over brackets and take care of some special handling around these. All jumps detected as jump over bracket will be put in the local
        /// jumpsOverBrackets collection.
        /// </summary>
        /// <param name="jumpStatement">The unique identifier for storing the jump statement.</param>
        public void AddJumpOverBracket(UniqueStatementId jumpStatement)
        {
            m_jumpsOverBrackets.Add(jumpStatement);
        }

        /// <summary>
        /// Store jumps to labels behind an OR in the list of jumps requiring care.
        /// </summary>
        /// <param name="jumpStatement">The unique identifier for storing the jump statement.</param>
        public void AddToListOfJumpsBeforeORLabel(UniqueStatementId jumpStatement)
        {
            m_JumpsToLabelAtOr.Add(jumpStatement);
        }

        /// <summary>
        /// Determines if two statements (jump and label in this case) are within
        /// the same bracket nesting level.
        /// </summary>
        /// <param name="jump">The jump.</param>
        /// <param name="label">The label.</param>
        /// <returns>if the jump is allowed
        /// the collection did not populated</returns>
        public bool IsJumpAllowed(UniqueStatementId jump, UniqueStatementId label)
        {
            // The given precondition is that the level info dictionary is filled with informations about
            // the all of the statements. A jump is allowed if jump and target are on the same level.
            if (m_StatementsToLevel == null ||
                !m_StatementsToLevel.ContainsKey(jump) ||
                !m_StatementsToLevel.ContainsKey(label))
            {
                return false;
            }

            // get numbers
            var jumpInfo = m_StatementsToLevel[jump];
            var labelInfo = m_StatementsToLevel[label];

            // compare the strings
            return jumpInfo.Equals(labelInfo);
        }

        /// <summary>
        /// This method allows to identify a jump over bracket.
        /// </summary>
        /// <param name="jumpStatement">The unique identifier for storing the jump statement.</param>
        /// <returns><c>True</c> if the jump is a jump over brackets</returns>
        public bool IsJumpOverBrackets(UniqueStatementId jumpStatement)
        {
            return m_jumpsOverBrackets.Contains(jumpStatement);
        }

        /// <summary>
        /// Determines if the level for the statement is different
        /// </summary>
        /// <param name="levelInfoStringForJump">The level information for jump.</param>
        /// <param name="levelInfoStringForLabel">The level information for label.</param>
        /// <returns><c>true</c> if the levels are different; <c>false</c> otheriwise.</returns>
        public bool IsLevelInfoDifferent(string levelInfoStringForJump, string levelInfoStringForLabel)
        {
            var levelsUsedForJump = GetNumberOfLevelsInLevelInfoString(levelInfoStringForJump);
            var levelsUsedForLabel = GetNumberOfLevelsInLevelInfoString(levelInfoStringForLabel);

            // if both are 1, there is no difference
            if (levelsUsedForJump == 1 && levelsUsedForLabel == 1)
            {
                return false;
            }

            // if the levels in use are different, there is a difference
            if (levelsUsedForJump != levelsUsedForLabel)
            {
                return true;
            }

            // if the level strings are different, there is a difference
            if (!levelInfoStringForJump.Equals(levelInfoStringForLabel))
            {
                return true;
            }

            // meaning no difference
            return false;
        }

        /// <summary>
        /// Determines whether the maximum bracket depth exceeded.
        /// </summary>
        /// <returns><c>true</c> if maximum bracket depth exceeded; <c>false</c> otherwise.</returns>
        public bool IsBracketStackDepthExceeded()
        {
            // The check uses >=, so reaching the maximum depth already counts as exceeded.
            return m_LevelInfo.LevelsInUse >= m_LevelInfo.MaxBracketDepth;
        }

        /// <summary>
        /// Determines if the operator of the jump statement is one of the operators that
        /// reset the NFL info.
        /// </summary>
        /// <param name="jumpStatement">The unique identifier for storing the jump statement.</param>
        /// <returns><c>true</c> if the jump statement is resetting NFL; <c>false</c> otherwise.</returns>
        public bool IsJumpResettingNFL(UniqueStatementId jumpStatement)
        {
            // A default id without a statement never resets.
            if (jumpStatement.Statement == null)
            {
                return false;
            }
            var operation = jumpStatement.Statement.Operation;
            switch (operation)
            {
                case PLInterface.AwlOperator.Jump:
                case PLInterface.AwlOperator.JumpIfBinaryOne:
                case PLInterface.AwlOperator.JumpIfBinaryZero:
                case PLInterface.AwlOperator.JumpWithCllingParameters:
                case PLInterface.AwlOperator.JumpWithCllingParametersIfRloOne:
                case PLInterface.AwlOperator.JumpWithCllingParametersIfRloZero:
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Determines if the jump is before or of a normal statement that should be considered during NFL computation
        /// meaning is a jump before any AND or OR combination
        /// </summary>
        /// <param name="jumpStatement">The unique identifier for storing the jump statement.</param>
        public bool IsJumpToLabelAtOr(UniqueStatementId jumpStatement)
        {
            return m_JumpsToLabelAtOr.Contains(jumpStatement);
        }

        /// <summary>
        /// Determines whether the dictionary of level info information contains a certain statement with
        /// level information.
        /// </summary>
        /// <param name="statement">The statement.</param>
        /// <returns><c>true</c> if the dictionary contains the statement; <c>false</c> otherwise.</returns>
        public bool ContainsStatement(UniqueStatementId statement)
        {
            return m_StatementsToLevel.ContainsKey(statement);
        }

        /// <summary>
        /// Move from one level deep to one level up by decreasing the levels used counter.
        /// </summary>
        /// <remarks>It is recommended to call <see cref="AddSubLevel"/> and <see cref="RemoveSubLevel"/> one by one</remarks>
        public void RemoveSubLevel()
        {
            m_LevelInfo.DecrementLevelsUsed();
        }

        /// <summary>
        /// Gets the statement level info. Returns an empty string if statement has not yet been determined.
        /// </summary>
        /// <param name="statement">The statement for which the level info can be requested.</param>
        /// <returns>information for target statement or empty string</returns>
        public string GetStatementLevelInfo(UniqueStatementId statement)
        {
            m_StatementsToLevel.TryGetValue(statement, out string tmp);
            // A missing statement yields an empty string, never null.
            return tmp ?? string.Empty;
        }

        /// <summary>
        /// Restore the minimum level counter of the current level to be able to create independent levels within the same
        /// subnet.
        /// </summary>
        public void RestoreMinimumLevelCounter()
        {
            m_LevelInfo.RestoreMinimumLevelCounter();
        }

        /// <summary>
        /// Restore the maximum level counter of the current level to be able to create independent levels within the same
        /// subnet.
        /// </summary>
        public void RestoreMaximumLevelCounter()
        {
            m_LevelInfo.RestoreMaximumLevelCounter();
        }

        /// <summary>
        /// Allows the current level to increment its level counter to create independent current levels within the same
        /// subnet.
        /// </summary>
        public void IncrementCurrentStatementLevel()
        {
            m_LevelInfo.IncrementLevelCounter(m_LevelInfo.LevelsInUse);
        }
    }
}
