/*
 * Holds fixed layout settings for TextLad text: no blank line between rungs, a four-space indent
 * for rung content and an eight-space indent for call parameters.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.TextLadContentToTextLad.Converter
{
    internal static class TextLadConfig
    {
        public const bool AddEmptyLineBetweenRungs = false;

        public const string IndentionOfRungContent = "    ";

        public static string IndentionOfCallParameter => "        ";
    }
}
