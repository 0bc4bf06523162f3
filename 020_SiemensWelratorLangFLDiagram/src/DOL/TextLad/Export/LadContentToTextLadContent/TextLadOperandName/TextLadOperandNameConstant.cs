/*
 * Character sequences used when composing TextLad operand names: prefixes for global and local
 * variables, the double quote, access modifier, dereference, structured member access, and array
 * index brackets and separator. GlobalVariablePrefix and StructuredAccess hold the same text.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.TextLadOperandName
{
    internal static class TextLadOperandNameConstant
    {
        internal const string GlobalVariablePrefix = ".";

        internal const string LocalVariablePrefix = "#";

        internal const string DoubleQuoteString = "\"";

        internal const string AccessModifer = ".%";

        internal const string DeRefCharacter = "^";

        internal const string StructuredAccess = ".";

        internal const string ArrayIndexStartBracket = "[";

        internal const string ArrayIndexSeperator = ",";

        internal const string ArrayIndexEndBracket = "]";
    }
}
