namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.SearchAndOpen
{
    using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion.Framework;

    /// <summary>
    /// Represents the input for search and open.
    /// </summary>
    internal class SearchAndOpenInput : AutoCompletionInput
    {
        internal SearchAndOpenPrefix Prefix { get; }

        internal SearchAndOpenInput(SearchAndOpenPrefix prefix, string input) : base(input)
        {
            this.Prefix = prefix;
            this.Block = SearchAndOpenBlock.Parse(input);
        }

        /// <summary>
        /// The input read as a block address.
        /// </summary>
        internal SearchAndOpenBlock Block { get; }

        /// <summary>
        /// Strips double quotes only at the ends, so "\"Main\"" becomes "Main" while quotes inside
        /// the text stay. The prefix is always None here, whatever the input holds.
        /// </summary>
        internal static SearchAndOpenInput Parse(string input)
        {
            input = input.Trim('"');
            return new SearchAndOpenInput(SearchAndOpenPrefix.None, input);
        }
    }
}
