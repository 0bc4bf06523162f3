// Stands in for the host framework's Siemens.Automation.DomainServices interface IArrayTypeEditorState: tells the
// data type service's array type editor, from the typed text, whether it is enabled.
namespace Siemens.Automation.DomainServices
{
    public interface IArrayTypeEditorState
    {
        bool UpdateEnabledState(string value);
    }
}
