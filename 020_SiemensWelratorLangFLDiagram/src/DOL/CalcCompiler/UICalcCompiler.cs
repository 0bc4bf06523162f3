/*
 * Calc compiler variant for the user interface, where the equation may be only partly typed. An
 * unrecognized token under the cursor is accepted without error when it is a prefix of "in" or of
 * a core operation string allowed for the type. Messages about missing, incomplete or surplus
 * inputs are cleared. The type checks pass while the type is TypeClass.NONE. All other cases go to
 * the base CalcCompiler.
 */
using System;
using Siemens.Welrator.Lang.FLDiagram.DOL.PartInfo.Compiler;
using Siemens.Welrator.Lang.Symbols.DOLInternal.Symbols;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLInternal.CLExpressions;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.FLDiagram.DOL.Parts.SrcExpression;
using Siemens.Welrator.Lang.Symbols.DOLInternal.InternalResult;
using Siemens.Welrator.Lang.Symbols.DOLExternal.InternalResult;
using Siemens.Welrator.Lang.Symbols.DOLExternal.InternalResult.Results.Types;
using Siemens.Welrator.Lang.TypeConditions.DOL.Constraint;
using Siemens.Welrator.Lang.TypeConditions.DOL;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;
using Siemens.Welrator.Lang.Symbols.DOLInternal.InternalResult.Results.Types;
using Siemens.Welrator.Lang.Symbols.DOLExternal;
using Siemens.Welrator.Lang.Symbols.DOLInternal;
using Siemens.Welrator.Lang.Types.DOLExternal.Calls;
using Siemens.Welrator.Lang.Types.DOLInternal.Types;
using Siemens.Welrator.Lang.FLDiagram.DOL.PartInfo.CompTypeConditions;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.ExprTypes;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem.Typebased;
using Lex = Siemens.Welrator.PlcLanguages.FLGraphicEditor;
using Siemens.Welrator.Lang.MC7.DOLInternal.TypeSystem;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.Visitor;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.BlockExtension;
using Siemens.Welrator.Lang.Symbols.DOLInternal.Symbols.Access;
using Siemens.Welrator.Lang.Types.DOLInternal.Addresses;
using Siemens.Welrator.Lang.FLDiagram.DOL.PartInfo;
using Siemens.Welrator.Lang.FLDiagram.DOL.CalcCompiler;
using Siemens.Welrator.Lang;
using Siemens.Welrator.Lang.BlockLogic.Compiler;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;
using Siemens.Welrator.Lang.BlockLogic.DebugInfo.DOLInternal;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.CalcCompiler
{
	/// <summary>
	/// Implementation if the user interface version of the calculator code compiler.
	/// </summary>
	internal class UICalcCompiler : CalcCompiler
	{
		#region construction

		/// <summary>
		/// Create a new instance of the class.
		/// </summary>
		/// <param name="identInfo">IdentInfo.</param>
		/// <param name="uiInfo">The UI information.</param>
		public UICalcCompiler(IIdentInfo identInfo, Lex.UIInfo uiInfo) : base(identInfo)
		{
			// Provides the cursor position, which is read each time a token is not recognized.
			m_UIInfo = uiInfo;
		}

		#endregion construction

		#region overricdes

		protected override void HandleUnrecognizedToken(EquationToken token, TypeClass type, out BlockLogicError messageId, out string tokenString, out CalcTokenType tokenType)
		{
			int cursorPos = m_UIInfo.CursorPosition;

			// Covers only the token being typed: the cursor must lie after its first character and
			// no further than its end. For a token at First 4 with Length 2, cursor 5 or 6
			// qualifies and cursor 4 does not.
			if (cursorPos > token.Pos.First && cursorPos <= token.Pos.First + token.Pos.Length)
			{
				string tok = token.TokenString.ToLowerInvariant();

				if (MightGetValid(token, type))
				{
					// The partial token is kept lowercased with type UNDEF and no error, so typing
					// can continue.
					messageId = BlockLogicError.MSG_NOERROR;
					tokenString = tok;
					tokenType = CalcTokenType.UNDEF;
					return;
				}
			}

			// Reached when the cursor is elsewhere or no completion is possible, so the base
			// reports the token normally.
			base.HandleUnrecognizedToken(token, type, out messageId, out tokenString, out tokenType);
		}

		protected override void FilterMessage(ref BlockLogicError messageId)
		{
			switch (messageId)
			{
				// These messages concern an expression that is still incomplete or has the wrong
				// inputs, so they are suppressed while editing. Every other message goes through
				// the base filter.
				case BlockLogicError.MSG_INPUT_EXPECTED:
				case BlockLogicError.MSG_INPUT_INCOMPLETE:
				case BlockLogicError.MSG_NOT_COMPLETE:
				case BlockLogicError.MSG_TOO_MANY_INPUTS:
				case BlockLogicError.MSG_INPUT_HAS_NO_VALUE:
					messageId = BlockLogicError.MSG_NOERROR;
					break;
				default:
					base.FilterMessage(ref messageId);
					break;
			}
		}

		protected override BlockLogicError CheckAnyInteger(TypeClass type, string token)
		{
			// For TypeClass.NONE this and the following Check overrides return MSG_NOERROR instead
			// of running the base check.
			if (type == TypeClass.NONE)
			{
				return BlockLogicError.MSG_NOERROR;
			}

			return base.CheckAnyInteger(type, token);
		}

		protected override BlockLogicError CheckAnyNonReal(TypeClass type, string token)
		{
			if (type == TypeClass.NONE)
			{
				return BlockLogicError.MSG_NOERROR;
			}

			return base.CheckAnyNonReal(type, token);
		}

		protected override BlockLogicError CheckAnyNonUnorderedUnsigned(TypeClass type, string token)
		{
			if (type == TypeClass.NONE)
			{
				return BlockLogicError.MSG_NOERROR;
			}

			return base.CheckAnyNonUnorderedUnsigned(type, token);
		}

		protected override BlockLogicError CheckAnyOrdered(TypeClass type, string token)
		{
			if (type == TypeClass.NONE)
			{
				return BlockLogicError.MSG_NOERROR;
			}

			return base.CheckAnyOrdered(type, token);
		}

		protected override BlockLogicError CheckAnyReal(TypeClass type, string token)
		{
			if (type == TypeClass.NONE)
			{
				return BlockLogicError.MSG_NOERROR;
			}

			return base.CheckAnyReal(type, token);
		}

		protected override BlockLogicError CheckAnyUnordered(TypeClass type, string token)
		{
			if (type == TypeClass.NONE)
			{
				return BlockLogicError.MSG_NOERROR;
			}

			return base.CheckAnyUnordered(type, token);
		}

		protected override BlockLogicError CheckDatatypeChosen(TypeClass type)
		{
			if (type == TypeClass.NONE)
			{
				return BlockLogicError.MSG_NOERROR;
			}

			return base.CheckDatatypeChosen(type);
		}
		#endregion overricdes

		#region methods

		private bool MightGetValid(EquationToken token, TypeClass type)
		{
			string tok = token.TokenString.ToLowerInvariant();

			// Accepts the start of the input keyword, for example "i" or "in".
			if ("in".StartsWith(tok))
			{
				return true;
			}

			// For TypeClass.NONE the helper's default case lists every operation, so any operator
			// prefix passes. For REAL, "sq" matches "sqr" and "sqrt", while "xo" matches nothing.
			// For BYTE, "xo" matches "xor".
			foreach (CalcOps op in CalcHelper.GetOperationsForType(type))
			{
				// Core strings are used here, not display strings, for example "&" and "and" for
				// And. All core words are lowercase, which matches the lowercased token.
				foreach (string s in CalcHelper.GetStringRepresentationsForOperation(op, false))
				{
					if (s.StartsWith(tok))
					{
						return true;
					}
				}
			}

			return false;
		}
		#endregion methods

		#region properties and fields
		
		/// <summary>
		/// Set once in the constructor and read only in HandleUnrecognizedToken.
		/// </summary>
		private Lex.UIInfo m_UIInfo;

		#endregion properties and fields
	}
}
