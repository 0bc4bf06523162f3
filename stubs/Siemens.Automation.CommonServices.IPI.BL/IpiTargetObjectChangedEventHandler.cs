// Stands in for the host framework's Siemens.Automation.CommonServices.IPI.BL event handler IpiTargetObjectChangedEventHandler, as the PLC languages name it.
namespace Siemens.Automation.CommonServices.IPI.BL
{
    public delegate void IpiTargetObjectChangedEventHandler(object sender, System.EventArgs e);
}
