// Stands in for the host framework's Siemens.Automation.CommonServices.TextEditor.PLLogic class CodeFormattingParams, as the PLC languages name it:
// how a text editor's logic formats the code it inserts.
namespace Siemens.Automation.CommonServices.TextEditor.PLLogic
{
    public class CodeFormattingParams
    {
        /// <summary>Whether inserted lines are indented like the line before them.</summary>
        public bool LineIndentation { get; set; } = true;
    }
}
