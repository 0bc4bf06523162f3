// Stand-in for the host framework: Siemens.Automation.CommonServices.TextEditor interface IPLICodeFormattingInfo,
// how a node of a text tree is laid out when code is formatted (indents, spaces and line breaks around it).
namespace Siemens.Automation.CommonServices.TextEditor
{
    public interface IPLICodeFormattingInfo
    {
        int Indent { get; }

        int Outdent { get; }

        bool NoSpaceBefore { get; }

        bool KeepSpaceBefore { get; }

        bool NoSpaceAfter { get; }

        bool NewLineBefore { get; }

        bool TriggerStatementFormatting { get; }

        bool StoreNegativeOutdent { get; }

        int TrailingBlanks { get; }
    }
}
