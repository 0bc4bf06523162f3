/*
 * Decides whether a compile unit and its parent block may be exported as text LAD. It runs three
 * checks in a fixed order: the block's target environment, then the block's language, then the
 * compile unit's own language. The first check that fails logs one message, and the result is
 * false. A missing compile unit or PLC falls back to the TIA environment and to a language of
 * None.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Support
{
    using Siemens.Welrator.Lang.Blocks.DOLExternal;
    using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
    using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.ErrorLogger;
    using Siemens.Welrator.PlcLanguages.BlockLogic;

    internal class TextLadExportPreChecker : ITextLadExportPreChecker
    {
        private readonly ITextLadErrorLogger m_TextLadErrorLogger;
        private readonly ICompileUnit m_CompileUnit;

        private IBlock Block => m_CompileUnit?.Parent;
        /// <summary>
        /// A block whose PLC or environment is null counts as TIA, so it passes the environment
        /// check.
        /// </summary>
        private TargetEnvironment TargetEnvironment => Block?.PLC?.Environment ?? TargetEnvironment.TIA;
        
        protected ProgrammingLanguage BlockLanguage => Block?.Language ?? ProgrammingLanguage.None;
        protected ProgrammingLanguage CompileUnitLanguage => m_CompileUnit?.ProgrammingLanguage ?? ProgrammingLanguage.None;

        public TextLadExportPreChecker(ICompileUnit compileUnit, ITextLadErrorLogger textLadErrorLogger)
        {
            m_CompileUnit = compileUnit;
            m_TextLadErrorLogger = textLadErrorLogger;
        }

        /// <summary>
        /// Only the first failure is logged. For example, a LAD block holding a LAD compile unit
        /// passes the first two checks and fails the third, so it logs
        /// TL_INVALID_COMPILEUNIT_LANGUAGE, which carries no block name.
        /// </summary>
        public bool CheckIfSelectedNetworkIsValidForExport()
        {
            bool isValid = true;
            if (!CheckIfBlockEnvironmentIsValidForTextLadExport())
            {
                m_TextLadErrorLogger.LogMessage(TextLadMessageId.TL_INVALID_BLOCK_ENVIRONMENT, Block.Name);
                isValid = false;
            }
            else if (!CheckIfBlockLanguageIsValidForTextLadExport())
            {
                m_TextLadErrorLogger.LogMessage(TextLadMessageId.TL_INVALID_BLOCK_LANGUAGE, Block.Name);
                isValid = false;
            }
            else if (!CheckIfCompileUnitIsValidForExport())
            {
                m_TextLadErrorLogger.LogMessage(TextLadMessageId.TL_INVALID_COMPILEUNIT_LANGUAGE);
                isValid = false;
            }
            return isValid;
        }

        private bool CheckIfBlockEnvironmentIsValidForTextLadExport()
        {
            return TargetEnvironment == TargetEnvironment.TIA || TargetEnvironment == TargetEnvironment.CROSSTOOLS;
        }

        /// <summary>
        /// This is virtual, so a derived checker can replace the rule; by default only FUP and LAD
        /// blocks pass.
        /// </summary>
        protected virtual bool CheckIfBlockLanguageIsValidForTextLadExport()
        {
            return BlockLanguage == ProgrammingLanguage.FUP || BlockLanguage == ProgrammingLanguage.LAD;
        }

        /// <summary>
        /// Only FUP compile units pass, even when the enclosing block is LAD.
        /// </summary>
        protected virtual bool CheckIfCompileUnitIsValidForExport()
        {
            return CompileUnitLanguage == ProgrammingLanguage.FUP;
        }
    }
}
