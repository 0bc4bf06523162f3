// Stands in for the out-of-process designer SDK of Windows Forms (no registry serves it for net48): the
// designer of a control, which on .NET Framework is the in-process ControlDesigner it mirrors.
namespace Microsoft.DotNet.DesignTools.Designers
{
    public class ControlDesigner : System.Windows.Forms.Design.ControlDesigner
    {
    }
}
