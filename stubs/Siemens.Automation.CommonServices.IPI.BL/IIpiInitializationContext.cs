// Stands in for the host framework's Siemens.Automation.CommonServices.IPI.BL interface IIpiInitializationContext, as the PLC languages name it:
// what an IPI plug-in is set up for: the device's target proxy in the project and the target it stands for.
namespace Siemens.Automation.CommonServices.IPI.BL
{
    public interface IIpiInitializationContext
    {
        Siemens.Automation.ObjectFrame.ICoreObject TargetProxy { get; }

        Siemens.Automation.ObjectFrame.ICoreObject RemoteTarget { get; }
    }
}
