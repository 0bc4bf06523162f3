/*
 * Literal text fragments of the TextLad output, grouped into element names, call parameter syntax,
 * rung keywords and template syntax. Parameter.In and Template.Assignment hold the same text, as
 * do Parameter.Separator and ArrayIndexSeperator in the operand name constants.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.TextLadContentToTextLad.Converter
{
    internal static class TextLadKeys
    {
        internal static class Element
        {
            internal const string Powerrail = "powerrail";

            /// <summary>
            /// Wire is upper case while Powerrail and Label are not; any comparison or output using
            /// these keys depends on that exact casing.
            /// </summary>
            internal const string Wire = "WIRE";

            internal const string WireNumberPrefix = "w";

            internal const string Label = "Label";

            internal const string WireHashPrefix = "wire#";
        }

        internal static class Parameter
        {
            internal const string In = " := ";

            internal const string Out = " => ";

            internal const string Separator = ",";

            internal const string Begin = "(";

            internal const string End = ")";

            /// <summary>
            /// EmptyOperand is a single space, not an empty string, so code that tests for an empty
            /// operand will not match it.
            /// </summary>
            internal const string EmptyOperand = " ";

            /// <summary>
            /// These three markers are plain words, unlike the punctuation fragments above.
            /// </summary>
            internal const string NegatedLineIn = "NegatedLineIn";

            internal const string NegatedLineOut = "NegatedLineOut";

            internal const string Negated = "Negated";
        }

        internal static class Rung
        {
            internal const string Begin = "RUNG";

            internal const string End = "END_RUNG";
        }

        internal static class Template
        {
            internal const string Begin = "{";

            internal const string End = "}";

            internal const string Assignment = " := ";

            internal const string Separator = "; ";
        }
    }
}
