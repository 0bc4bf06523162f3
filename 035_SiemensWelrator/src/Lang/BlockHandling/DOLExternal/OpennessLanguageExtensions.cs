using Siemens.Welrator.Lang.Blocks.DOLInternal.Utilities;

namespace Siemens.Welrator.Lang.BlockHandling.DOLExternal
{
    /// <summary>
    /// The language groups Openness export and import tell apart: LAD and FBD (KOP/FUP), their
    /// fail-safe forms, and GRAPH.
    /// </summary>
    public static class OpennessLanguageExtensions
    {
        public static bool IsKopFup(this ProgrammingLanguage language)
        {
            return language.IsAnyLAD() || language.IsAnyFBD();
        }

        public static bool IsFKopFup(this ProgrammingLanguage language)
        {
            return language == ProgrammingLanguage.FLAD || language == ProgrammingLanguage.FFBD;
        }

        /// <summary>An import takes LAD and FBD also in their fail-safe forms.</summary>
        public static bool IsKopFupImport(this ProgrammingLanguage language)
        {
            return language.IsKopFup() || language.IsFKopFup();
        }

        public static bool IsGraph(this ProgrammingLanguage language)
        {
            return language.IsGraphLanguageFamily();
        }
    }
}
