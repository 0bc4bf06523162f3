using Siemens.Welrator.Lang.Blocks.DOLInternal.Utilities;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface
{
    internal static class ProgrammingLanguageFLDExtension
    {
        /// <summary>
        /// Returns true if programming language is any kind of LAD.
        /// </summary>
        /// <param name="lang">The language.</param>
        /// <returns>True if programming language is any kind of LAD, false otherwise</returns>
        public static bool IsAnyLAD(this BlockHandling.DOLExternal.ProgrammingLanguage lang)
        {
            return ProgrammingLanguageExtensions.IsAnyLAD(lang);
        }

        /// <summary>
        /// Returns true if programming language is any kind of FBD.
        /// </summary>
        /// <param name="lang">The language.</param>
        /// <returns>True if programming language is any kind of FBD, false otherwise</returns>
        public static bool IsAnyFBD(this BlockHandling.DOLExternal.ProgrammingLanguage lang)
        {
            return ProgrammingLanguageExtensions.IsAnyFBD(lang);
        }

        /// <summary>
        /// Returns true if programming language is any kind of FBD or LAD.
        /// </summary>
        /// <param name="lang">The language.</param>
        /// <returns>True if programming language is any kind of FBD or LAD, false otherwise</returns>
        public static bool IsAnyFLD(this BlockHandling.DOLExternal.ProgrammingLanguage lang)
        {
            // StatementList does not count here; only LAD or FBD variants do.
            if (lang == BlockHandling.DOLExternal.ProgrammingLanguage.StatementList) return false;
            return (lang.IsAnyFBD() || lang.IsAnyLAD());
        }

        /// <summary>
        /// Returns true if programming language is either LAD or FBD for safety.
        /// </summary>
        /// <param name="language">The language.</param>
        /// <returns>True if programming language is either LAD or FBD for safety, false otherwise</returns>
        public static bool IsAnyLADOrFBDForSafety(this BlockHandling.DOLExternal.ProgrammingLanguage language)
        {
            // Only the two safety languages and the two safe-folder values count. Plain LAD and
            // FBD return false.
            return language == BlockHandling.DOLExternal.ProgrammingLanguage.LadderLogicSafety ||
            language == BlockHandling.DOLExternal.ProgrammingLanguage.FunctionalLogicSafety ||
            language == BlockHandling.DOLExternal.ProgrammingLanguage.FolderSafeLAD ||
            language == BlockHandling.DOLExternal.ProgrammingLanguage.FolderSafeFUP;
        }
    }
}
