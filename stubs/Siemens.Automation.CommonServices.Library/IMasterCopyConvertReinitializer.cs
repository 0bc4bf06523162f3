// Stands in for the host framework's Siemens.Automation.CommonServices.Library interface IMasterCopyConvertReinitializer, as the PLC languages name it: handed to a master copy convert support to initialize the converted master copy again.
namespace Siemens.Automation.CommonServices.Library
{
    public interface IMasterCopyConvertReinitializer
    {
    }
}
