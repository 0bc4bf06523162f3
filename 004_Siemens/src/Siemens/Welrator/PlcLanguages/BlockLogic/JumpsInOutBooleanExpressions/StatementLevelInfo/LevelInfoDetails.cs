using System;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.JumpsInOutBooleanExpressions.StatementLevelInfo
{
    /// <summary>
    /// <see cref="LevelInfoDetails"/> provides an information container concerning two statements and
    /// containing their levels and other information relevant for the special handling of jumps from
    /// bracket depths.
    /// </summary>
    internal class LevelInfoDetails
    {
        /// <summary>
        /// Gets or sets the jump statement level text representation.
        /// </summary>
        /// <value>The jump statement bracket depth level like 5.4.2.1.</value>
        public string JumpStatementLevel
        {
            get
            {
                return m_JumpStatementLevel;
            }
            set
            {
                m_JumpStatementLevel = value ?? string.Empty; // must be not null for comparing purposes
            }
        }
        /// <summary>
        /// Gets or sets the label statement level text representation.
        /// </summary>
        /// <value>The label statement bracket depth level like 5.4.2.1.</value>
        public string LabelStatementLevel
        {
            get
            {
                return m_LabelStatementLevel;
            }
            set
            {
                m_LabelStatementLevel = value ?? string.Empty; // must be not null for comparing purposes
            }
        }
        /// <summary>
        /// Gets or sets the levels used.
        /// </summary>
        /// <value>The levels used.</value>
        public int LevelsUsed { get; set; }
        /// <summary>
        /// Gets or sets the jump statement.
        /// </summary>
        /// <value>The jump statement.</value>
        public UniqueStatementId JumpStatement { get; set; }
        /// <summary>
        /// Gets or sets the label statement.
        /// </summary>
        /// <value>The label statement.</value>
        public UniqueStatementId LabelStatement { get; set; }

        /// <summary>
        /// Determines whether the leading open bracket levels of jump and label are different (by ignoring the last digit of the jump and 
        /// label virtual open bracket level) or not.
        /// </summary>
        /// <returns>
        /// True if target and label are from different leading open bracket level or false if otherwise (which means, the ending depths are allowed to differ).
        /// </returns>
        public bool IsLeadingLevelInfoDifferent()
        {
            var jumpStmtLevels = m_JumpStatementLevel.Split(new char[] { '.' });
            var labelStmtLevels = m_LabelStatementLevel.Split(new char[] { '.' });

            // if both are 1, it doesn't matter, what the other digits are
            if (jumpStmtLevels.Length == 1 && labelStmtLevels.Length == 1)
            {
                return false;
            }

            // if it's not just 1==1 alone in the array: compare that the array have anyway the same size
            if (jumpStmtLevels.Length != labelStmtLevels.Length)
            {
                return true;
            }

            // compare that all other digits are the same, ignore, if last digit is different
            for (int i = 0; i < jumpStmtLevels.Length - 1; ++i)
            {
                // if a different digit is found, then return resultpositive
                if (jumpStmtLevels[i] != labelStmtLevels[i])
                {
                    return true;
                }
            }

            // return resultnegative, because all digets are the same
            return false;
        }
        /// <summary>
        /// Determines whether the jump statement level is initialized.
        /// </summary>
        /// <returns><c>true</c> if jump statement level is available; <c>false</c> otherwise.</returns>
        public bool IsJumpStatementLevelAvailable()
        {
            return !string.IsNullOrEmpty(m_JumpStatementLevel);
        }
        /// <summary>
        /// Determines whether the label statement level is initialized.
        /// </summary>
        /// <returns><c>true</c> if label statement level is available; <c>false</c> otherwise.</returns>
        public bool IsLabelStatementLevelAvailable()
        {
            return !string.IsNullOrEmpty(m_LabelStatementLevel);
        }

        #region Data
        /// <summary>
        /// The jump statement level information.
        /// </summary>
        private string m_JumpStatementLevel = string.Empty;
        /// <summary>
        /// The label statement level information.
        /// </summary>
        private string m_LabelStatementLevel = string.Empty;
        #endregion Data
    }
}
