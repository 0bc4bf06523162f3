// Stands in for the host framework's Siemens.Automation.CommonServices.TextEditor interface IIECPLTextEditor, as the PLC languages name it.
namespace Siemens.Automation.CommonServices.TextEditor
{
    public interface IIECPLTextEditor
    {
    }
}
