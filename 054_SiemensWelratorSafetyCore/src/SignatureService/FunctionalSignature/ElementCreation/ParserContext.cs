/*
 * Mutable parsing state for one code block: the fixed block element and variable scope, plus the
 * basic block that parser handlers switch as they walk the code.
 */
using System;

using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation
{
	class ParserContext<TKey> : IParserContext<TKey>
	{
		public ParserContext(ICodeBlockFunctionalElement codeBlockFunctionalElement, VariablesScope<TKey> variablesScope)
		{
			if (codeBlockFunctionalElement == null)
			{
				throw new ArgumentNullException("codeBlockFunctionalElement");
			}
			if (variablesScope == null)
			{
				throw new ArgumentNullException("variablesScope");
			}
			CurrentBlockElement = codeBlockFunctionalElement;
			VariablesScope = variablesScope;
		}

		public ICodeBlockFunctionalElement CurrentBlockElement { get; }
		/// <summary>
		/// Starts as null and stays so until a handler assigns it; adding children before then
		/// dereferences null.
		/// </summary>
		public IBasicBlock<IFunctionalElement> CurrentBasicBlock { get; set; }

		public VariablesScope<TKey> VariablesScope { get; }
	}
}
