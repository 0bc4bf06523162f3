// Stands in for the host framework's Siemens.Automation.DomainServices event handler DomainGridObjectEventHandler, as the PLC languages name it.
namespace Siemens.Automation.DomainServices
{
    public delegate void DomainGridObjectEventHandler(object sender, DomainGridObjectEventArgs e);
}
