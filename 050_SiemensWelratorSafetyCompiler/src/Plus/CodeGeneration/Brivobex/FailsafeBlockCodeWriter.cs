using System;
using Siemens.Welrator.PlcLanguages.PLInterface.BRIVOBEXExternalInterfaces;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Compiler.Interfaces.CodeGeneration;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodeGeneration.Brivobex
{
    /// <summary>
    /// Writes code to failsafe blocks.
    /// </summary>
    internal class FailsafeBlockCodeWriter : IBlockCodeWriter
    {
        /// <summary>
        /// Not readonly: it is set to null after the first replacement, which marks the writer as
        /// used up.
        /// </summary>
        private IFCodedBrivobexStatementReplacer m_FCodedBrivobexStatementReplacer;
        private readonly IBlockInvalidator m_BlockInvalidator;
        private readonly IFCodeBlock m_CodeBlock;

        public FailsafeBlockCodeWriter(IFCodedBrivobexStatementReplacer fCodedBrivobexStatementReplacer, IBlockInvalidator blockInvalidator, IFCodeBlock codeBlock)
        {
            if (fCodedBrivobexStatementReplacer == null)
            {
                throw new ArgumentNullException("fCodedBrivobexStatementReplacer");
            }

            if (blockInvalidator == null)
            {
                throw new ArgumentNullException("blockInvalidator");
            }

            if (codeBlock == null)
            {
                throw new ArgumentNullException("codeBlock");
            }

            m_FCodedBrivobexStatementReplacer = fCodedBrivobexStatementReplacer;
            m_BlockInvalidator = blockInvalidator;
            m_CodeBlock = codeBlock;
        }

        /// <summary>
        /// A writer is single use; a second call throws ObjectDisposedException.
        /// </summary>
        public void OverwriteBlock(string code)
        {
            ReplaceStatementWith(code);
        }

        /// <summary>
        /// Deletes the logic of the failsafe block if necessary.
        /// </summary>
        /// <remarks>
        /// The logic is deleted if:
        ///     - There is an object (m_FCodedBrivobexStatementReplacer) able to delete the logic
        /// The usage of the object that doesn't exist (is null) can throw an exception.
        /// </remarks>
        public void DeleteCodeIfNecessary()
        {
            // A writer already used is skipped silently here, while OverwriteBlock on a used
            // writer throws.
            if (m_FCodedBrivobexStatementReplacer == null)
            {
                return;
            }

            ReplaceStatementWith(string.Empty);
        }

        /// <summary>
        /// Replaces the statement with the specified code.
        /// </summary>
        /// <param name="code">The code to be added instead of the statement.</param>
        /// <exception cref="ObjectDisposedException">Thrown if the writer was already used.</exception>
        private void ReplaceStatementWith(string code)
        {
            // A null replacer means this writer was already used once.
            if (m_FCodedBrivobexStatementReplacer == null)
            {
                throw new ObjectDisposedException(GetType().FullName);
            }

            try
            {
                m_FCodedBrivobexStatementReplacer.ReplaceOrUpdateCurrentBrivobexRootStatementsWith(code);
            }
            finally
            {
                Invalidate();
            }
        }

        /// <summary>
        /// Invalidates the block and all the resources used.
        /// </summary>
        /// <see cref="IBlockInvalidator.Invalidate"/>
        private void Invalidate()
        {
            m_FCodedBrivobexStatementReplacer = null;
            // Drops the cached code elements of the block so they are rebuilt from the newly
            // written code.
            m_BlockInvalidator.Invalidate(m_CodeBlock);
        }
    }
}
