/*
 * Represents a code block as a compile entity that carries its name and block object, with entity
 * type "CodeBlock" and a generator order derived from the block's programming language.
 */
using System;

using Siemens.Welrator.Lang.BlockHandling.DOLInternal.CompileSupport;
using Siemens.Welrator.Lang.Build.DOLInternal.MakeWorkflow.CompilerRunner;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.MakeModel
{
    internal class CodeBlockCompileEntity : IBlockCompileEntity
    {
        public string FullyQualifiedName { get; }

        public string EntityType { get => "CodeBlock"; }

        public IIECPLObject IecplObject { get; }

        /// <summary>
        /// Only BRIVOBEX and STL code blocks return 1 and are built late; every other language and every
        /// non-code-block object returns 0.
        /// </summary>
        public int GeneratorOrder
        {
            get
            {
                // Two separate type patterns test the same object against each language; because
                // the check reads the language on every call, a language change on the block
                // object is reflected in later reads.
                if (!(IecplObject is ICodeBlock block && block.Language == Lang.BlockHandling.DOLExternal.ProgrammingLanguage.BRIVOBEX)
                    && !(IecplObject is ICodeBlock blockStl && blockStl.Language == Lang.BlockHandling.DOLExternal.ProgrammingLanguage.STL))
                {
                    return 0;
                }
                return 1;
            }
        }

        /// <summary>
        /// Both the name and the block object are required.
        /// </summary>
        public CodeBlockCompileEntity(string fqn, IIECPLObject iecplObject)
        {
            FullyQualifiedName = fqn ?? throw new ArgumentNullException(nameof(fqn));
            IecplObject = iecplObject ?? throw new ArgumentNullException(nameof(iecplObject));
        }
    }
}
