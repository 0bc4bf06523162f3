/*
 * Holds one code block and, on each request, pairs it with a source and target language in a new
 * DebugInformationWrapperForLanguageConvert, whose constructor looks up or creates the debug
 * information creator for that block.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo
{
    using System;
    using Siemens.Welrator.Lang.BlockHandling.DOLExternal;



    /// <summary>
    /// Factory to create the DI Information for the language convert.
    /// </summary>
    internal class BlockBracketForLanguageConvertFactory : IFLDBlockBracketForLanguageConvertOfDebugInfoFactory
    {

        #region fields

        private PlcLanguages.BlockLogic.ICodeBlock m_CodeBlock;

        #endregion

        #region constructor
        public BlockBracketForLanguageConvertFactory(PlcLanguages.BlockLogic.ICodeBlock codeBlock)
        {
            if (codeBlock == null)
            {
                throw new ArgumentNullException("codeBlock");
            }
            m_CodeBlock = codeBlock;
        }

        #endregion

        #region IFLDBlockBracketForLanguageConvertOfDebugInfoFactory Member

        /// <summary>
        /// Each call returns a fresh wrapper, but wrappers for the same block share the creator
        /// cached under that block in StaticPayLoadCache, and disposing any one of them removes
        /// that cache entry.
        /// </summary>
        public IFLDBlockBracketForLanguageConvertOfDebugInfo GetNewFLDBlockBracketForLanguageConvertOfDebugInfo(ProgrammingLanguage convertFromLanguage,
            ProgrammingLanguage convertToLanguage)
        {
            return new DebugInformationWrapperForLanguageConvert(m_CodeBlock, convertFromLanguage, convertToLanguage);
        }

        #endregion
    }
}
