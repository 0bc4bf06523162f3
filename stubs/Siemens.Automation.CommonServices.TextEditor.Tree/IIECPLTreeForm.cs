// Stands in for the host framework's Siemens.Automation.CommonServices.TextEditor.Tree interface IIECPLTreeForm, as the PLC languages name it.
namespace Siemens.Automation.CommonServices.TextEditor.Tree
{
    public interface IIECPLTreeForm
    {
        /// <summary>Whether the tree display is rebuilt when the text's tree changed.</summary>
        bool AutoRefresh { get; }
    }
}
