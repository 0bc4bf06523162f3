// Stands in for the host framework's Siemens.Automation.DomainServices.UI.CompileService interface ICompileViewLogic, as the PLC languages name it.
namespace Siemens.Automation.DomainServices.UI.CompileService
{
    public interface ICompileViewLogic
    {
    }
}
