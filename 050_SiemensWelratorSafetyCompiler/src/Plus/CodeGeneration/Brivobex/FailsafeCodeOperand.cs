/*
 * Represents one operand, optionally paired with an ident. Its text is pushed to the macro
 * compiler as an operand and appended as it stands when the statement text is built. The text can
 * be replaced after construction but never set to null, and every property read or write throws
 * once the operand is deleted.
 */
using System;
using System.Text;
using Siemens.Welrator.Safety.Compiler.Interfaces.CodeGeneration;
using Siemens.Welrator.Safety.Interface.Common.Idents;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodeGeneration.Brivobex
{
    /// <summary>
    /// An operand of a statement: its text (which code generation may replace) and the ident it names, if any.
    /// </summary>
    internal class FailsafeCodeOperand : CodeItemBase, IFailsafeCodeOperand
    {
        /// <summary>
        /// May be null; HasIdent reports whether it is set, and Ident throws rather than return it
        /// when it is not.
        /// </summary>
        private readonly IIdentWrapper m_Ident;
        private string m_CodeText;

        public FailsafeCodeOperand(string codeText, IIdentWrapper ident)
            : base(new AdditionalData())
        {
            if (codeText == null)
            {
                throw new ArgumentNullException(nameof(codeText));
            }

            m_CodeText = codeText;
            m_Ident = ident;
        }

        public bool HasIdent
        {
            get
            {
                CheckForDeleted();
                return m_Ident != null;
            }
        }

        public IIdentWrapper Ident
        {
            get
            {
                CheckForDeleted();
                if (m_Ident == null)
                {
                    throw new InvalidOperationException("The operand " + m_CodeText + " has no ident. Check HasIdent first.");
                }

                return m_Ident;
            }
        }

        public string CodeText
        {
            get
            {
                CheckForDeleted();
                return m_CodeText;
            }
            set
            {
                CheckForDeleted();
                m_CodeText = value ?? throw new ArgumentNullException(nameof(value));
            }
        }

        public override void Compile(IMacroCompiler compiler)
        {
            // Reads through CodeText, so the replaced text, if any, is what gets compiled, and
            // compiling a deleted operand throws.
            compiler.PushOperand(CodeText);
        }

        public override void AppendCodeTextString(StringBuilder builder)
        {
            builder.Append(CodeText);
        }

        protected override object CloneInternal()
        {
            // Copies the current, possibly replaced, text and passes the same ident reference
            // rather than a copy of it.
            return new FailsafeCodeOperand(m_CodeText, m_Ident);
        }
    }
}
