/*
 * Holds one parameter of an STL call, with its operand, number, formal UId, comments and actual
 * tokens. The fields are stored as given, except that OperandProperty is derived from the tokens
 * and the token list is created on first read.
 */
using System.Collections.Generic;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.STL.STLCallInfo
{
	/// <summary>
	/// As a struct, each copy has its own fields, so a list created by ActualTokens is kept only in
	/// the instance that was read.
	/// </summary>
	public struct Parameter
	{
		private IReference m_Operand;

		private int m_Num;

		private TokenProperty m_ExpressionProperty;

		private TokenProperty m_OperandProperty;

		private int m_FormalUId;

		private Dictionary<int, ICommentItem> m_Comment;

		private List<TokenBase> m_ActualTokens;

		public IReference Operand
		{
			get
			{
				return m_Operand;
			}
			set
			{
				m_Operand = value;
			}
		}

		public int Num
		{
			get
			{
				return m_Num;
			}
			set
			{
				m_Num = value;
			}
		}

		public TokenProperty ExpressionProperty
		{
			get
			{
				return m_ExpressionProperty;
			}
			set
			{
				m_ExpressionProperty = value;
			}
		}

		/// <summary>
		/// A Dereference token anywhere in ActualTokens overrides the stored value, so the set
		/// value is returned only when no such token exists.
		/// </summary>
		public TokenProperty OperandProperty
		{
			get
			{
				if (m_ActualTokens != null)
				{
					foreach (TokenBase actualToken in m_ActualTokens)
					{
						if (actualToken.TokenNodeType == XmlTokenNodeType.Dereference)
						{
							return TokenProperty.Dereference;
						}
					}
				}
				return m_OperandProperty;
			}
			set
			{
				m_OperandProperty = value;
			}
		}

		public int FormalUId
		{
			get
			{
				return m_FormalUId;
			}
			set
			{
				m_FormalUId = value;
			}
		}

		public Dictionary<int, ICommentItem> Comment
		{
			get
			{
				return m_Comment;
			}
			set
			{
				m_Comment = value;
			}
		}

		/// <summary>
		/// Never returns null: reading with no list set creates an empty one, and setting null
		/// makes the next read create a new one.
		/// </summary>
		public List<TokenBase> ActualTokens
		{
			get
			{
				if (m_ActualTokens == null)
				{
					m_ActualTokens = new List<TokenBase>();
				}
				return m_ActualTokens;
			}
			set
			{
				m_ActualTokens = value;
			}
		}
	}
}
