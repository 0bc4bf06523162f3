namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo
{
    using System;
    using Siemens.Welrator.Lang.BlockHandling.DOLExternal;

    /// <summary>
    /// Wrapper for code blocks.
    /// With this wrapper the debug information will be created, if we convert a block
    /// to another programming language.
    /// </summary>
    internal class DebugInformationWrapperForLanguageConvert : IFLDBlockBracketForLanguageConvertOfDebugInfo, IDisposable
    {
        // this is the code-block which we convert

        private PlcLanguages.BlockLogic.ICodeBlock m_CodeBlock;
        /// <summary>
        /// Used only when a new creator has to be made; a cached creator keeps the languages it was
        /// created with.
        /// </summary>
        private ProgrammingLanguage m_ConvertFromLanguage;
        private ProgrammingLanguage m_ConvertToLanguage;

        // the creator of the debug information
        private IDebugBlockInformationCreator m_DebugBlockInformationCreator;


        /// <summary>
        /// Constructor
        /// </summary>
        public DebugInformationWrapperForLanguageConvert(PlcLanguages.BlockLogic.ICodeBlock codeBlock, ProgrammingLanguage convertFromLanguage,
                            ProgrammingLanguage convertToLanguage)
        {
            if (codeBlock == null)
            {
                throw new ArgumentNullException("codeBlock");
            }
            m_CodeBlock = codeBlock;

            m_ConvertFromLanguage = convertFromLanguage;
            m_ConvertToLanguage = convertToLanguage;
            // Init must run after the fields are set, because it reads the code block and both
            // languages.
            Init();
        }

        /// <summary>
        /// True, if a debug information creator is available for the language convert.
        /// </summary>
        public bool DebugInformationCrossCompileIsActive
        {
            get { return m_DebugBlockInformationCreator != null; }
        }

        #region private member

        /// <summary>
        /// Takes the cached debug information creator of the code block, or creates, caches
        /// and initializes a new one for the language convert.
        /// </summary>
        private void Init()
        {
            // A creator already cached for the same block is reused without being initialized
            // again.
            m_DebugBlockInformationCreator = StaticPayLoadCache.GetValue(m_CodeBlock) as IDebugBlockInformationCreator;
            if (m_DebugBlockInformationCreator == null)
            {
                m_DebugBlockInformationCreator = DebugBlockInformationCreatorFactoryMethod.GetDebugBlockInformationCreatorForLanguageConvert(m_CodeBlock,
                    m_ConvertFromLanguage, m_ConvertToLanguage);

                // The factory method may return null; in that case nothing is cached and
                // DebugInformationCrossCompileIsActive is false.
                if (m_DebugBlockInformationCreator != null)
                {
                    StaticPayLoadCache.AddKeyValue(m_CodeBlock, m_DebugBlockInformationCreator);
                    // The creator is cached before it is initialized, so other wrappers for the
                    // same block can pick it up.
                    m_DebugBlockInformationCreator.InitForLanguageConvertWithDebugInfo();
                }
            }
        }

        #endregion

        #region IDisposable Member

        /// <summary>
        /// Removes the block's cache entry even if another wrapper took this creator from the
        /// cache. That wrapper then holds a creator that has already been finalized.
        /// </summary>
        public void Dispose()
        {
            if (m_DebugBlockInformationCreator != null)
            {
                // The entry is removed before finalizing, so no new wrapper can pick up a creator
                // that is shutting down.
                StaticPayLoadCache.DeleteKey(m_CodeBlock);
                m_DebugBlockInformationCreator.FinalizeLanguageConvert();
                // Clearing the field makes a second Dispose do nothing.
                m_DebugBlockInformationCreator = null;
            }
        }

        #endregion
    }
}
