// Stands in for the host framework's Siemens.Automation.FrameApplication.FindReplace enum FindReplaceOption, as the PLC languages name it.
namespace Siemens.Automation.FrameApplication.FindReplace
{
    public enum FindReplaceOption
    {
        All,
        Regex,
        BlockFind,
        FindInFoldedCode,
        Direction,
        Scope,
        Case,
        FindInHiddenText,
    }
}
