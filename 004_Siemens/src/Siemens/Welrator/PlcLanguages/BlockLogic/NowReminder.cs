using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Welrator.Lang.IdentManager.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DolUtilities;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.Lang.Common.Interfaces;
using System.Linq;
using OperandRange = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange;
using ParserPLInterfaceOptimizationFlags = Siemens.Welrator.PlcLanguages.PLInterface.PLInterfaceOptimizationFlags;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Class reminds previous parsed tokens from Lexer
    /// </summary>
    internal sealed class NowReminder
    {
      /// <summary>
      /// Operator of the statement being read; NoOperator until an operation is set or after a full
      /// Init.
      /// </summary>
      private AwlOperator m_Operator;
      private ParserOperationInfo m_OperationInfo;
      private OperandRange m_Range;
      private string m_Label;
      /// <summary>
      /// Trailing blank count of the last whitespace, where a tab counts as 8; consumed and cleared
      /// by NumberOfBlanksSinceLastToken.
      /// </summary>
      private int m_NumBlsSinceLastToken;
      /// <summary>
      /// Two counters are kept so that access-info tokens are counted apart from the statement;
      /// every increment, decrement and reset goes to whichever one is selected by
      /// m_UseDefaultTokenCounter.
      /// </summary>
      private int m_TokenPosition; // Position of the statement
      private int m_CallInfoTokenPosition; //Position of the access info
      private bool m_UseDefaultTokenCounter;
      private ParserLexingContext m_LexingContext;
      private bool m_Incremental;
      private bool m_SemicolonSeen;
      private bool m_LineCommentSeen;
      private PEList<string> m_Str;
      private List<string> m_AssignmentString;
      private ParserStatementInfo m_CurrStatement = null;
      private ParserParameterAssignment m_CurrAssignment = null;
      private bool m_OptimizedFlagSeen;
      private bool m_DBAccessibilityFlagSeen;
      /// <summary>
      /// m_Str and m_AssignmentString stay null until an Init overload runs, so Add and Init(true)
      /// must not be called before that.
      /// </summary>
      public NowReminder()
        {
            m_LexingContext = ParserLexingContext.Outside;
            m_UseDefaultTokenCounter = true;
            m_Operator = AwlOperator.NoOperator;
        }

        /// <summary>
        /// Initialize NowReminder
        /// </summary>
        public void Init()
        {
            Init(false);
        }

        /// <summary>
        /// Initialize NowReminder
        /// </summary>
        /// <param name="keepLast">flag indicating if last line should be kept</param>
        public void Init(bool keepLast)
        {
            // Keeping the last line replaces the list with just its final string and leaves
            // operator, label, operation info and assignment strings untouched; an empty list is
            // kept as it is.
            if (keepLast)
            {
               if(m_Str.Count>0)
               {
                  String last = m_Str[m_Str.Count - 1];
                  m_Str = new PEList<string>();
                  m_Str.Add(last);
               }
          }
          else
          {
            m_Str = new PEList<string>();
            m_AssignmentString = new List<string>();
            m_Operator = AwlOperator.NoOperator;
            m_OperationInfo = new ParserOperationInfo();
            m_Label = "";
            m_CurrStatement = null;
          }
          // Both flags are cleared on every Init, also when the last line is kept.
          m_SemicolonSeen = false;
          m_LineCommentSeen = false;
        }

        internal void ResetAssignmentStrings()
        {
            m_AssignmentString.Clear();
        }

        /// <summary>
        /// Initialize NowReminder
        /// </summary>
        /// <param name="lexContext">Lexing context</param>
        /// <param name="incremental">incremental parsing</param>
        public void Init(ParserLexingContext lexContext, bool incremental = false)
        {
            Init();
            m_LexingContext = lexContext;
            m_Incremental = incremental;
        }

        /// <summary>
        /// Add a string and/or newline condition to the list
        /// </summary>
        /// <param name="s">string to add</param>
        /// <param name="newline">if the token starts a new line</param>
        /// <param name="isLineCommentOrWhiteSpace">True, if string s is a LineComment or whitespace. False otherwise.</param>
        public void Add(string s, bool newline, bool isLineCommentOrWhiteSpace)
        {
          m_Str.Add(s);
          // Assignment strings are collected only while the call-info counter is selected.
          if (!UsesDefaultTokenCounter)
          {
            m_AssignmentString.Add(s);
          }
          // A new line resets only the counter that is currently selected and drops the pending
          // blank count.
          if (newline) //start new line or change block
          {
            m_NumBlsSinceLastToken = 0;
            ResetTokenCounter();
          }
          else
          {
            // Commas and tokens starting with "//" do not advance the position; whitespace does
            // here, and AddWhiteSpace may take that step back.
            if (s != ",")
                if (!s.StartsWith("//", StringComparison.Ordinal))
                  IncrementTokenPosition();
          }
        }

        /// <summary>
        /// Add a string to the list
        /// </summary>
        /// <param name="s">string to add</param>
        public void Add(string s)
        {
            Add(s, false, isLineCommentOrWhiteSpace: false);
        }

        /// <summary>
        /// Add white space and remember the number of trailing blanks
        /// </summary>
        public void AddWhiteSpace(string s)
        {
            // The step the base Add takes for this whitespace is undone below when the string is
            // blanks only.
            Add(s, false, isLineCommentOrWhiteSpace: true);

            int numberOfBlanks = 0;
            // count spaces and tabs as number of blanks
            const int sizeOfTab = 8;
            bool sawTab = false;

            // Walks backwards over trailing spaces and tabs, stopping at the first other
            // character; sawTab is cleared each step so a later space is not counted as a tab.
            // Example: "x \t" gives 1 + 8 = 9.
            for (var pos = s.Length - 1; pos >= 0 && (s[pos] == ' ' || (sawTab = s[pos] == '\t')); sawTab = false)
            {
                numberOfBlanks += (sawTab) ? sizeOfTab : 1;
                --pos;
            }
            
            // an empty statement shouldn't increment the token position (e.g. ; or ; // comment)
            if (s.Length <= numberOfBlanks)
            {
                DecrementTokenPosition();
            }
            m_NumBlsSinceLastToken = numberOfBlanks;
        }

        /// <summary>
        /// Insert a string into the list on position i
        /// </summary>
        /// <param name="i">position (index) of the list to set string. if list is empty whitespace or/and linecomment, it becomes the index of operator</param>
        /// <param name="s">string to add</param>
        public void Insert(int i, string s)
        {
            // An index one past the end is moved back to the end; an index two or more past the
            // end still reaches PEList.Insert one lower.
            if (i > m_Str.Count)
              i--;
            m_Str.Insert(i, s);
        }

        /// <summary>
        /// Return list of strings
        /// </summary>
        /// <returns>string array</returns>
        public string[] GetStrings()
        {
            return m_Str.ToArray();
        }

        internal string[] GetAssignmentStrings()
        {
          return m_AssignmentString.ToArray();
        }

        internal void RemoveLastAssignmentString()
        {
            if (m_AssignmentString.Count > 0)
            {
                m_AssignmentString.RemoveAt(m_AssignmentString.Count - 1);
            }
        }

    /// <summary>
    /// Decrement TokenPosition
    /// </summary>
    public void DecrementTokenPosition()
    {
      if (m_UseDefaultTokenCounter)
      {
        m_TokenPosition--;
      }
      else
      {
        m_CallInfoTokenPosition--;
      }
    }

    /// <summary>
    /// Set TokenPosition to 0
    /// </summary>
    public void ResetTokenCounter()
    {
      if (m_UseDefaultTokenCounter)
      {
        m_TokenPosition = 0;
      }
      else
      {
        m_CallInfoTokenPosition = 0;
      }
    }

    /// <summary>
    /// Increment TokenPosition
    /// </summary>
    public void IncrementTokenPosition()
    {
        if (m_UseDefaultTokenCounter)
        {
          m_TokenPosition++;
        }
        else
        {
          m_CallInfoTokenPosition++;
        }
    }

    public void UseCallInfoTokenCounter()
    {
      m_UseDefaultTokenCounter = false;
    }

      public void UseDefaultTokenCounter()
      {
          m_UseDefaultTokenCounter = true;
      }

      /// <summary>
      /// Always the inverse of UsesDefaultTokenCounter.
      /// </summary>
      public bool IsCallInfoTokenCounter => !m_UseDefaultTokenCounter;

      internal ParserParameterAssignment CurrAssignment
      {
        get
        {
          return m_CurrAssignment;
        }

        set
        {
          m_CurrAssignment = value;
        }
      }

      public bool UsesDefaultTokenCounter
        {
            get
            {
                return m_UseDefaultTokenCounter;
            }
        }

        public string Label
        {
            get
            {
                return m_Label;
            }
            set
            {
                m_Label = value;
            }
        }

        public OperandRange Range
        {
            get
            {
                return m_Range;
            }
            set
            {
                m_Range = value;
            }
        }

        public ParserLexingContext Context
        {
            get
            {
                return m_LexingContext;
            }
            set
            {
                m_LexingContext = value;
            }
        }

        public AwlOperator Operator
        {
            get
            {
                return m_Operator;
            }
            set
            {
                m_Operator = value;
            }
        }

        public ParserOperandClass OperandSet
        {
            get
            {
                return m_OperationInfo.OperandSet;
            }
            set
            {
                m_OperationInfo.OperandSet = value;
            }
        }
        
        public ParserOperationInfo OperationInfo
        {
            get
            {
                return m_OperationInfo;
            }
            set
            {
                // Setting the operation info also overwrites Operator and Range.
                m_OperationInfo = value;
                m_Operator = m_OperationInfo.Operation;
                // Use OperandSet only if operator is a coil operator, for rest use "NoOperand"
                switch (m_Operator)
                {
                    case AwlOperator.Equal:
                    case AwlOperator.EqualN:
                    case AwlOperator.EqualP:
                    case AwlOperator.EqualPN:
                    case AwlOperator.DirectAssignment:
                    case AwlOperator.DirectAssignmentN:
                    case AwlOperator.Break:
                    case AwlOperator.BreakMC:
                    case AwlOperator.BreakMCN:
                    case AwlOperator.Assignment:
                    case AwlOperator.AssignmentN:
                    case AwlOperator.Coil:
                    case AwlOperator.CoilN:
                    case AwlOperator.CoilP:
                    case AwlOperator.CoilPN:
                        // Coil and assignment operators take their range straight from the operand
                        // set by cast, so the two enums must keep matching values.
                        m_Range = (OperandRange)m_OperationInfo.OperandSet;
                        break;

                    default:
                        m_Range = OperandRange.NoOperand;
                        break;
                }
            }
        }

    public bool Incremental
        {
            get
            {
                return m_Incremental;
            }
        }

        public ParserStatementInfo StatementInfo
        {
            get { return m_CurrStatement; }
            set { m_CurrStatement = value; }
        }

        public int NumberOfBlanksSinceLastToken
        {
            get
            {
                // Reading this property is destructive: a second read without new whitespace
                // returns 0.
                var foo = m_NumBlsSinceLastToken;
                // Reset to zero because only the last token in the line should have a tail.
                m_NumBlsSinceLastToken = 0;
                return foo;
            }
        }

        /// <summary>
        /// Determines whether semicolon was seen.
        /// </summary>
        public bool SemicolonSeen
        {
            get { return m_SemicolonSeen; }
            set { m_SemicolonSeen = value; }
        }

        /// <summary>
        /// Determines whether linecomment was seen.
        /// </summary>
        /// <value><c>true</c> if line comment was seen; otherwise, <c>false</c>.</value>
        public bool LineCommentSeen
      {
            get { return m_LineCommentSeen; }
            set { m_LineCommentSeen = value; }
        }

      /// <summary>
      /// Return TokenPosition+1
      /// </summary>
      public int TokenPosition
      {
          get
          {
              // One-based: a fresh counter gives 1, and after two increments it gives 3. A
              // decrement below zero can make this 0 or less.
              var tokenPosition =  (m_UseDefaultTokenCounter) ? m_TokenPosition : m_CallInfoTokenPosition;
              return tokenPosition + 1;
          }
      }

        internal bool OptimizedFlagSeen
        {
            get
            {
                return m_OptimizedFlagSeen;
            }
            set
            {
                m_OptimizedFlagSeen = value;
            }
        }

        internal bool DBAccessibilityFlagSeen
        {
            get
            {
                return m_DBAccessibilityFlagSeen;
            }
            set
            {
                m_DBAccessibilityFlagSeen = value;
            }
        }
    }
}
