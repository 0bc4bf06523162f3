/*
 * Walks a macro's token list once and keeps only the tokens after the Begin token and before
 * EndFunction, turning them into print operations for a compiled macro. Runs of ordinary tokens
 * are joined into a single text operation. Each '#'-prefixed operand that names an interface
 * member becomes an operation of its own, so the output alternates text and operands in token
 * order.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Siemens.Welrator.Safety.Compiler.Plus.CodeGeneration.Brivobex;
using Siemens.Welrator.Safety.Compiler.Plus.MemoryManagement;
using Siemens.Welrator.Safety.Interface.CodeGeneration;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodeGeneration.Macros
{
    /// <summary>
    /// Compiles the code of a macro (the tokens between BEGIN and END_FUNCTION) into a list of operations: the operands that
    /// name a member of the macro's interface ("#name", as the macro convert names the parameters) are printed as their
    /// replacement, all other tokens as their text.
    /// </summary>
    internal class CompiledMacroGenerator
    {
        private readonly IStringFactory m_StringFactory;

        public CompiledMacroGenerator(IStringFactory stringFactory)
        {
            if (stringFactory == null)
            {
                throw new ArgumentNullException(nameof(stringFactory));
            }

            m_StringFactory = stringFactory;
        }

        public ICompiledMacro GenerateCompiledMacro(MacroDescription description, MacroInterface macroInterface)
        {
            if (description == null)
            {
                throw new ArgumentNullException(nameof(description));
            }

            if (macroInterface == null)
            {
                throw new ArgumentNullException(nameof(macroInterface));
            }

            var operations = new List<MacroOperation>();
            var text = new StringBuilder();
            bool inBody = false;
            foreach (MacroBrivobexToken token in description.Tokens)
            {
                if (!inBody)
                {
                    // The Begin token itself is skipped; if there is no Begin token at all, every
                    // token is skipped and the result has no operations.
                    inBody = token.Type == MacroBrivobexTokenType.Begin;
                    continue;
                }

                if (token.Type == MacroBrivobexTokenType.EndFunction)
                {
                    // Tokens after EndFunction are ignored; if it never appears, the body runs to
                    // the last token.
                    break;
                }

                if (IsInterfaceOperand(token, macroInterface))
                {
                    // Flushing the pending text first keeps earlier text ahead of the operand:
                    // BEGIN, 'x', ':=', '#a', ';', END_FUNCTION with member a yields text 'x:=',
                    // operand '#a', text ';'.
                    AddText(operations, text);
                    operations.Add(new MacroOperation(MacroOperationType.PrintOperand, token.Text));
                }
                else
                {
                    // Token texts are joined with no separator between them.
                    text.Append(token.Text);
                }
            }

            // Emits whatever text follows the last operand.
            AddText(operations, text);
            return new CompiledMacro(operations);
        }

        private static bool IsInterfaceOperand(MacroBrivobexToken token, MacroInterface macroInterface)
        {
            // A length above one rules out a lone '#'; the member lookup uses the name without its
            // '#'.
            return token.Type == MacroBrivobexTokenType.Operand
                && token.Text.Length > 1
                && token.Text[0] == '#'
                && macroInterface.GetChildByNameOrDefault(token.Text.Substring(1)) != null;
        }

        private void AddText(List<MacroOperation> operations, StringBuilder text)
        {
            if (text.Length > 0)
            {
                operations.Add(new MacroOperation(MacroOperationType.PrintText, m_StringFactory.GetString(text.ToString())));
                text.Clear();
            }
        }
    }
}
