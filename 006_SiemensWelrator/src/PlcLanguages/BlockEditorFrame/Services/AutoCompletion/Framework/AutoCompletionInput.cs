using System;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion.Framework.Parser;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion.Framework
{
    /// <summary>
    /// The text typed for auto completion, parsed once: its scope ('#' local, '%' absolute, else
    /// none), its symbolic reading and its reading as an absolute tag address.
    /// </summary>
    internal class AutoCompletionInput
    {
        private AutoCompletionInput(string text, InputScope scope, SymbolicInfo symbolic, AbsoluteTagInfo absolute)
        {
            Text = text;
            Scope = scope;
            Symbolic = symbolic;
            Absolute = absolute;
        }

        /// <summary>
        /// The typed text, parsed as Parse does (for inputs of other services built on it, e.g. search and open).
        /// </summary>
        protected AutoCompletionInput(string text)
            : this(Parse(text))
        {
        }

        private AutoCompletionInput(AutoCompletionInput parsed)
            : this(parsed.Text, parsed.Scope, parsed.Symbolic, parsed.Absolute)
        {
        }

        /// <summary>
        /// The typed text without its scope character.
        /// </summary>
        public string Text { get; }

        public InputScope Scope { get; }

        public SymbolicInfo Symbolic { get; }

        public AbsoluteTagInfo Absolute { get; }

        /// <summary>
        /// Parses the typed text; the symbolic and the absolute parser each read it in their own way
        /// (both accept the scope characters).
        /// </summary>
        public static AutoCompletionInput Parse(string text)
        {
            if (text == null)
            {
                throw new ArgumentNullException("text");
            }

            InputScope scope = InputScope.None;
            string name = text;
            if (text.Length > 0 && text[0] == '#')
            {
                scope = InputScope.Local;
                name = text.Substring(1);
            }
            else if (text.Length > 0 && text[0] == '%')
            {
                scope = InputScope.Absolute;
                name = text.Substring(1);
            }

            return new AutoCompletionInput(name, scope, SymbolicParser.Parse(text), AbsoluteTagParser.Parse(text));
        }
    }
}
