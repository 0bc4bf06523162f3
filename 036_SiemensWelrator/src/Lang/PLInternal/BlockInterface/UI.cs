using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Lang.PLInternal.BlockInterface
{
    /// <summary>
    /// View settings of the block interface as the editor shows it.
    /// </summary>
    public static class UI
    {
        /// <summary>The elements a member view synchronised with the editor's open mode starts from.</summary>
        public const ViewElements MemberViewDefaultFlagsTemp = ViewElements.EditorElements;
    }
}
