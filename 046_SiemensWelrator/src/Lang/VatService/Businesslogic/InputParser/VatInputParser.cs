/*
 * Wraps a syntax checker and forwards address and value parsing to it, clearing the checker's
 * error messages after each parse so callers get only the success flag and out value. String
 * helpers go to the same checker cast to IVatInputString, so the injected object must implement
 * that interface too. Disposing the parser disposes the checker, so the parser owns it.
 * IdentManager reads and writes the checker's own manager, with no copy held here.
 */
using System;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.Platform.DOLExternal;
using Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.VatService;



namespace Siemens.Welrator.Lang.VatService.Businesslogic.InputParser
{
	internal class VatInputParser : IVatInputParser, IVatInputString, IDisposable
	{
		private IVatSyntaxCheck SyntaxCheck { get; }

		/// <summary>
		/// The cast throws InvalidCastException at first use if the checker does not also implement
		/// IVatInputString.
		/// </summary>
		private IVatInputString VatInputString
		{
			get { return (IVatInputString)SyntaxCheck; }
		}

		public IIdentManagerExternal IdentManager
		{
			get { return SyntaxCheck.IdentManager; }
			set { SyntaxCheck.IdentManager = value; }
		}


		public VatInputParser(IVatSyntaxCheck syntaxCheck)
		{
			SyntaxCheck = syntaxCheck;
		}


		/// <summary>
		/// Equivalent to the four-argument overload with createTag set to false.
		/// </summary>
		public bool ParseAddress(string input, out IIdent ident, CrossRefLocation? xrefLoc)
		{
			return ParseAddress(input, out ident, xrefLoc, false);
		}


		public bool ParseAddress(string input, out IIdent ident, CrossRefLocation? xrefLoc, bool createTag)
		{
			bool success = SyntaxCheck.ParseAddress(input, out ident, xrefLoc, createTag);

			// Messages are cleared whether the parse succeeded or failed, so failure details are
			// not kept after the call.
			SyntaxCheck.ClearErrorMessages();

			return success;
		}


		public bool ParseValue(string input, Format format, out IConstant constant, CrossRefLocation? xrefLoc)
		{
			bool success = SyntaxCheck.ParseValue(input, format, out constant, xrefLoc);

			SyntaxCheck.ClearErrorMessages();

			return success;
		}


		public bool ParseValue(string input, Format format, TypeClass expectedType, out IConstant constant,
												CrossRefLocation? xrefLoc)
		{
			bool success = SyntaxCheck.ParseValue(input, format, expectedType, out constant, xrefLoc);

			SyntaxCheck.ClearErrorMessages();

			return success;
		}


		public string GetSymbolStringForIdent(IIdent ident)
		{
			return SyntaxCheck.GetSymbolStringForIdent(ident);
		}


		public string SetFormatPrefix(string input, Format format, TypeClass opType)
		{
			return VatInputString.SetFormatPrefix(input, format, opType);
		}


		public bool RepresentsAbsoluteOperand(string input)
		{
			return VatInputString.RepresentsAbsoluteOperand(input);
		}


		public bool IsAFloatingPointNumber(string input)
		{
			return VatInputString.IsAFloatingPointNumber(input);
		}


		public void SetIsDebuggingTool(bool isDebuggingTool)
		{
			VatInputString.SetIsDebuggingTool(isDebuggingTool);
		}


		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}


		/// <summary>
		/// With false nothing is released; with true the checker is cast to IDisposable and
		/// disposed, which throws if it does not implement it.
		/// </summary>
		internal virtual void Dispose(bool cleanManagedResources)
		{
			if (cleanManagedResources)
			{
				((IDisposable)SyntaxCheck).Dispose();
			}
		}
	}
}
