/*
 * Holds a fixed, non-null piece of text. The text is pushed to the macro compiler as a text
 * fragment and appended unchanged when the statement's text is rebuilt. Reading it through Text
 * throws once the fragment is deleted.
 */
using System;
using System.Text;
using Siemens.Welrator.Safety.Compiler.Interfaces.CodeGeneration;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodeGeneration.Brivobex
{
    /// <summary>
    /// A piece of a statement's text that holds no operand and no statement: printed and compiled as it stands.
    /// </summary>
    internal class FailsafeCodeFragment : CodeItemBase, IFailsafeCodeFragment
    {
        private readonly string m_Text;

        public FailsafeCodeFragment(string text)
            : base(new AdditionalData())
        {
            if (text == null)
            {
                throw new ArgumentNullException(nameof(text));
            }

            m_Text = text;
        }

        public string Text
        {
            get
            {
                CheckForDeleted();
                return m_Text;
            }
        }

        public override void Compile(IMacroCompiler compiler)
        {
            compiler.PushTextFragement(Text);
        }

        public override void AppendCodeTextString(StringBuilder builder)
        {
            builder.Append(Text);
        }

        protected override object CloneInternal()
        {
            // Copies the raw field, so cloning does no deletion check, unlike Compile and
            // AppendCodeTextString, which both go through Text.
            return new FailsafeCodeFragment(m_Text);
        }
    }
}
