/*
 * Base type for operand tokens. It holds fixed, non-null text, and each subclass dispatches itself
 * to its own TokenVisitor overload.
 */
using System;

namespace Siemens.Welrator.Lang.BlockEditorFrame.UI.Logic.OpenBlockHandling
{
    internal abstract class Token
    {
        private readonly string m_Text;

        protected Token(string text)
        {
            // Null text is rejected here, so visitors can read Text without checking for null.
            if (text == null) throw new ArgumentNullException("text");
            m_Text = text;
        }

        public string Text
        {
            get { return m_Text; }
        }

        public abstract void Accept(TokenVisitor visitor);
    }
}
