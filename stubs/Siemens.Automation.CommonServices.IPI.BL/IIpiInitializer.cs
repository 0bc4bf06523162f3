// Stands in for the host framework's Siemens.Automation.CommonServices.IPI.BL interface IIpiInitializer, as the PLC languages name it.
namespace Siemens.Automation.CommonServices.IPI.BL
{
    public interface IIpiInitializer
    {
        void Initialize(IIpiInitializationContext initializationContext);
        bool CanInitialize(IIpiInitializationContext initializationContext);
    }
}
