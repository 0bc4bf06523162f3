using System;
using Siemens.Welrator.Lang.Model.Idents;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion.Framework.Parser;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.SearchAndOpen
{
    /// <summary>
    /// The input read as a block address (e.g. "%FB12"): the section, the block type as the block
    /// attributes hold it (Unspecific where only a section or nothing was typed) and the number.
    /// </summary>
    internal class SearchAndOpenBlock
    {
        private SearchAndOpenBlock(SearchAndOpenBlockResult result, BlockSection section, BlockType type, string number)
        {
            Result = result;
            Section = section;
            Type = type;
            Number = number;
        }

        public SearchAndOpenBlockResult Result { get; }

        public BlockSection Section { get; }

        public BlockType Type { get; }

        public string Number { get; }

        internal static SearchAndOpenBlock Parse(string text)
        {
            AbsoluteBlockInfo info = AbsoluteBlockParser.Parse(text);
            SearchAndOpenBlockResult result = info.Result == ParserResult.Valid ? SearchAndOpenBlockResult.Valid
                : info.Result == ParserResult.Partial ? SearchAndOpenBlockResult.Partial
                : SearchAndOpenBlockResult.None;
            // The parser's block class names the same block types as the attribute's (OB, FC, FB, DB, Class).
            BlockType type;
            if (!Enum.TryParse(info.Type.ToString(), true, out type) || !Enum.IsDefined(typeof(BlockType), type))
            {
                type = BlockType.Unspecific;
            }
            return new SearchAndOpenBlock(result, info.Section, type, info.Number);
        }
    }
}
