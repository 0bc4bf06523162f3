// Stands in for the host framework's Siemens.Automation.Basics.IWorkingContext.
namespace Siemens.Automation.Basics
{
    public interface IWorkingContext
    {
        IDlcManager DlcManager { get; }
        IDlcResolver DlcResolver { get; }
        bool IsDetached { get; }
        bool IsDetaching { get; }
        bool IsViewContext { get; }
        string Scope { get; }
    }
}
