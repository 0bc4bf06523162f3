using System;
using Siemens.Welrator.PlcLanguages.PLInterface.BRIVOBEXExternalInterfaces;
using Siemens.Welrator.Safety.Compiler.Interfaces.CodeGeneration;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodeGeneration.Brivobex
{
    /// <summary>
    /// <see cref="ICodeElementTreeBuilder"/> using an existing <see cref="IFailsafeBrivobexStatementAdapter"/> as root
    /// and reads every code element using an instance of <see cref="ICodeElementBuilder"/>.
    /// </summary>
    /// <seealso cref="ICodeElementTreeBuilder"/>
    internal class CodeElementTreeBuilder : ICodeElementTreeBuilder
    {
        private readonly IFailsafeBrivobexStatementAdapter m_BrivobexStatement;
        private readonly ICodeElementBuilder m_CodeElementBuilder;

        /// <summary>
        /// Ctor
        /// </summary>
        /// <param name="brivobexStatement"></param>
        /// <param name="statementBuilder"></param>
        public CodeElementTreeBuilder(IFailsafeBrivobexStatementAdapter brivobexStatement, ICodeElementBuilder statementBuilder)
        {
            if (brivobexStatement == null)
            {
                throw new ArgumentNullException("brivobexStatement");
            }

            if (statementBuilder == null)
            {
                throw new ArgumentNullException("statementBuilder");
            }

            m_BrivobexStatement = brivobexStatement;
            m_CodeElementBuilder = statementBuilder;
        }
        /// <summary>
        /// Creates a <see cref="IFailsafeCodeElement"/> using the given <see cref="IFailsafeBrivobexStatementAdapter"/>.
        /// </summary>
        /// <returns>A <see cref="IFailsafeCodeElement"/> representing the full statement tree.</returns>
        /// <see cref="ICodeElementBuilder.BuildElement(IFailsafeBrivobexStatementAdapter)"/>
        public IFailsafeCodeElement CreateRootElement()
        {
            // Each call builds a new tree from the same statement.
            return m_CodeElementBuilder.BuildElement(m_BrivobexStatement);
        }
    }
}
