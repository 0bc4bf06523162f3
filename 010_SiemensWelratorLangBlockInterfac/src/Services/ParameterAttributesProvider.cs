/*
 * Exposes a block-interface member's parameter attributes by reading and writing two stores on the
 * member's line: boolean flags checked with Has and set with SetFlag, and string payload tokens
 * kept in a dictionary under the "PayLoad" token. The line is resolved once in the constructor,
 * and every property reuses it. Combined getters such as InterfaceFlags and AggregationFlags build
 * their results from single flag checks. Every payload write goes through SetPayloadToken inside a
 * declaration transaction.
 */
using System;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Welrator.Lang.BlockInterface;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Members;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;


namespace Siemens.Welrator.Lang.BlockInterface.Services
{
	sealed class ParameterAttributesProvider : IParameterAttributesInternal
	{
		/// <summary>
		/// Resolved from the member at construction; all flag and payload access goes through this
		/// line.
		/// </summary>
		private readonly ILine m_Line;
		/// <summary>
		/// Kept so IsCodeReadOnly can walk up the member's parent chain.
		/// </summary>
		private readonly IMember m_Member;

		public ParameterAttributesProvider(IMember member)
		{
			if (member == null)
			{
				throw new ArgumentNullException("member");
			}
			m_Line = Utilities.GetLine(member);
			m_Member = member;
		}


		string IParameterAttributesInternal.GenericName
		{
			get
			{
				return GetPayloadToken("GenericName");
			}
			set
			{
				SetPayloadToken("GenericName", value);
			}
		}

		string IParameterAttributesInternal.DefaultValue
		{
			get
			{
				return GetPayloadToken("DefaultValue");
			}
			set
			{
				SetPayloadToken("DefaultValue", value);
			}
		}

		public bool IsMandatory
		{
			get
			{
				return m_Line.Has(MemberFlags.isMandatory);
			}
		}

		public bool IsS7Visible
		{
			get
			{
				// Visibility is the inverse of hideBase, so a line without that flag counts as
				// visible.
				return !m_Line.Has(MemberFlags.hideBase);
			}
		}

		public bool IsCodeReadOnly
		{
			get
			{
				if (m_Line.Has(MemberFlags.isReadOnly))
				{
					return true;
				}

				if (m_Line.Has(MemberFlags.isCodeReadOnly))
				{
					return true;
				}

				// Climbs the parents for as long as they are members. If any ancestor line has
				// isCodeReadOnly, this member is read-only too. Only isCodeReadOnly is checked on
				// ancestors, not isReadOnly.
				for (var membr = m_Member.Parent as IMember; membr != null; membr = membr.Parent as IMember)
				{
					if (Utilities.GetLine(membr).Has(MemberFlags.isCodeReadOnly))
					{
						return true;
					}
				}

				return false;
			}
			set
			{
				// Only true can be written; assigning false throws.
				if (!value)
				{
					throw new InvalidOperationException("setting CodeReadOnly to false not supported ATM");
				}

				// Skips the write when the getter already reports read-only, including when that
				// comes from a parent.
				if (IsCodeReadOnly)
				{
					return;
				}

				// Sets the flag and also records a matching payload token, so both stores carry
				// the state.
				m_Line.SetFlag(MemberFlags.isReadOnly, true);
				SetPayloadToken("S7_ReadOnly", "true");
			}
		}

		public bool SymbolInfoRequired
		{
			get
			{
				var token = GetPayloadToken("SymbInfoReq");

				return token.IsTrue();
			}
			set
			{
				// Writes bool.ToString(), which gives "True" or "False", while the bool indexer
				// writes lower-case text.
				SetPayloadToken("SymbInfoReq", value.ToString());
			}
		}

		public bool SymbolInfoPathRequired
		{
			get
			{
				var token = GetPayloadToken("SymbInfoPathReq");

				return token.IsTrue();
			}
			set
			{
				SetPayloadToken("SymbInfoPathReq", value.ToString());
			}
		}

		public MemberAggregationFlags AggregationFlags
		{
			get
			{
				// Each of the four line flags adds one aggregation flag; a line with none of them
				// gives None.
				var flags = MemberAggregationFlags.None;
				if (m_Line.Has(MemberFlags.isShareable))
				{
					flags |= MemberAggregationFlags.IsShareableOp;
				}

				if (m_Line.Has(MemberFlags.hideInAggregatedBlock))
				{
					flags |= MemberAggregationFlags.HideInAggregatedBlock;
				}

				if (m_Line.Has(MemberFlags.makeAssignableInAggregatedBlock))
				{
					flags |= MemberAggregationFlags.MakeAssignableInAggregatedBlock;
				}

				if (m_Line.Has(MemberFlags.makeVisibleInAggregatedBlock))
				{
					flags |= MemberAggregationFlags.MakeVisibleInAggregatedBlock;
				}

				return flags;
			}
		}

		bool IParameterAttributesInternal.NoComplexAccess
		{
			get
			{
				return m_Line.Has(MemberFlags.noComplexAccess);
			}
		}

		public bool IsHmiReadOnly
		{
			get
			{
				return m_Line.Has(MemberFlags.isHmiReadOnly);
			}
			set
			{
				m_Line.SetFlag(MemberFlags.isHmiReadOnly, value);
			}
		}
		InterfaceFlags IParameterAttributesInternal.InterfaceFlags
		{
			get
			{
				// Built from the public getters, so S7_BP_ISREADONLY also covers read-only
				// inherited from ancestors.
				var flags = InterfaceFlags.None;
				if (IsMandatory)
				{
					flags |= InterfaceFlags.S7_BP_ISMANDATORY;
				}
				if (IsS7Visible)
				{
					flags |= InterfaceFlags.S7_BP_ISVISIBLE;
				}
				if (IsCodeReadOnly)
				{
					flags |= InterfaceFlags.S7_BP_ISREADONLY;
				}
				return flags;
			}
		}

		bool? IParameterAttributesInternal.this[PayloadBoolParameters param]
		{
			get
			{
				var token = GetPayloadToken(param.ToString());

				// An empty token maps to null; otherwise IsTrue decides between true and false.
				return token.IsEmpty() ? default(bool?) : token.IsTrue();
			}
			set
			{
				// Assigning null is ignored and leaves any existing token unchanged.
				if (value.HasValue)
				{
					SetPayloadToken(param.ToString(), value.Value.ToString().ToLowerInvariant());
				}
			}
		}

		string IParameterAttributesInternal.this[PayloadStringParameters param]
		{
			get
			{
				// Only generic_name can be read through this indexer; other keys return null even
				// after a write.
				if (param == PayloadStringParameters.generic_name)
				{
					return GetPayloadToken("GenericName");
				}
				return null;
			}
			set
			{
				// Keys are the enum member name, except generic_name, which is written under
				// "GenericName" so the getter reads it back.
				SetPayloadToken(param == PayloadStringParameters.generic_name ? "GenericName" : param.ToString(), value);
			}
		}

		void IParameterAttributesInternal.ClearPayloads()
		{
			var payloadTokens = LineUtilities.PayloadTokens(m_Line);
			// Clears the existing dictionary in place; nothing is created when there are no
			// tokens.
			if (payloadTokens != null && payloadTokens.Count > 0)
			{
				payloadTokens.Clear();
			}
		}

		private string GetPayloadToken(string tokenName)
		{
			return LineUtilities.GetPayloadToken(m_Line, tokenName);
		}

		private void SetPayloadToken(string tokenName, string value)
		{
			if (tokenName == null)
			{
				throw new ArgumentNullException("tokenName");
			}

			// Null values are rejected, so the string attributes can't be cleared by assigning
			// null.
			if (value == null)
			{
				throw new ArgumentNullException("value");
			}

			using (m_Line.Declaration.Transaction())
			{
				// The "PayLoad" dictionary is fetched inside the transaction, and the assignment
				// adds the key or overwrites its value.
				PEDictionary<string, string> payloadTokens = m_Line.GetToken<PEDictionary<string, string>>("PayLoad", true, true);
				payloadTokens[tokenName] = value;
			}
		}

	}
}
