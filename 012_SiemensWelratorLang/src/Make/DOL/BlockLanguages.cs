using ProgrammingLanguage = Siemens.Welrator.Lang.Model.Blocks.ProgrammingLanguage;

namespace Siemens.Welrator.Lang.Make.DOL
{
    /// <summary>
    /// Block languages the make tells apart by their number.
    /// </summary>
    internal static class BlockLanguages
    {
        /// <summary>
        /// The language of a block that is an interface only: 161, the number the block interface's
        /// external type updater keeps as its interface (Ifc) language id.
        /// </summary>
        internal const ProgrammingLanguage Interface = (ProgrammingLanguage)161;
    }
}
