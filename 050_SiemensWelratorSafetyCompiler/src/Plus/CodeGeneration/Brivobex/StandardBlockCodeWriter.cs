using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Compiler.Interfaces.CodeGeneration;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodeGeneration.Brivobex
{
    /// <summary>
    /// Writes code to standard blocks.
    /// </summary>
    /// <seealso cref="IBlockCodeWriter"/>
    internal class StandardBlockCodeWriter : IBlockCodeWriter
    {
        private IBodyImporter m_BodyImporter;
        private readonly ICodeBlockBase m_CodeBlock;

        public StandardBlockCodeWriter(IBodyImporter bodyImporter, ICodeBlockBase codeBlock)
        {
            if (bodyImporter == null)
            {
                throw new ArgumentNullException("bodyImporter");
            }

            if (codeBlock == null)
            {
                throw new ArgumentNullException("codeBlock");
            }

            m_BodyImporter = bodyImporter;
            m_CodeBlock = codeBlock;
        }

        /// <summary>
        /// <see cref="IBlockCodeWriter.OverwriteBlock"/>
        /// </summary>
        /// <param name="code"><see cref="IBlockCodeWriter.OverwriteBlock"/></param>
        public void OverwriteBlock(string code)
        {
            // The condition is always true, so overwriting always imports the body.
            ReplaceStatementWith(() => { return true; }, code);
        }

        /// <summary>
        /// <see cref="IBlockCodeWriter.DeleteCodeIfNecessary"/>
        /// </summary>
        public void DeleteCodeIfNecessary()
        {
            // Currently there isn't any case where we need to delete the code on a standard block
            throw new InvalidOperationException("This operation is not yet expected for standard blocks, but may be implemented when needed.");
        }

        /// <summary>
        /// Replaces the statement with the specified code using the <paramref name="condition"/>.
        /// </summary>
        /// <param name="condition">Defines if it is necessary execute the replacement.</param>
        /// <param name="code">Code to replace the statement.</param>
        /// <exception cref="ObjectDisposedException">If the object is already set to null.</exception>
        private void ReplaceStatementWith(Func<bool> condition, string code)
        {
            if (m_BodyImporter == null)
            {
                throw new ObjectDisposedException(GetType().FullName);
            }

            try
            {
                if (condition())
                {
                    // The body is keyed by block name, matched ignoring case, with the whole code
                    // as value.
                    var body = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
                    {
                        { m_CodeBlock.Name, code }
                    };
                    m_BodyImporter.BodyImporter(new ICoreObject[] { m_CodeBlock.ExtractEncapsulatedCoreObject() }, body);
                }
            }
            finally
            {
                Invalidate();
            }
        }

        /// <summary>
        /// Releases the resources used.
        /// </summary>
        private void Invalidate()
        {
            m_BodyImporter = null;
        }
    }
}
