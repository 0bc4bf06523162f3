// Stands in for the host framework's Siemens.Automation.CommonServices.IPI.BL interface IIpiUpdateContext, as the PLC languages name it:
// the device's target proxy whose IPI objects are brought up to date.
namespace Siemens.Automation.CommonServices.IPI.BL
{
    public interface IIpiUpdateContext
    {
        Siemens.Automation.ObjectFrame.ICoreObject TargetProxy { get; }
    }
}
