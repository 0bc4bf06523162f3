// Stands in for the host framework's Siemens.Automation.DomainServices event handler DomainGridObjectCollectionEventHandler, as the PLC languages name it.
namespace Siemens.Automation.DomainServices
{
    public delegate void DomainGridObjectCollectionEventHandler(object sender, System.EventArgs e);
}
