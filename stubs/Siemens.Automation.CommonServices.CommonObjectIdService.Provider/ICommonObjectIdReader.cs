// Stands in for the host framework's Siemens.Automation.CommonServices.CommonObjectIdService.Provider interface ICommonObjectIdReader, as the PLC languages name it.
namespace Siemens.Automation.CommonServices.CommonObjectIdService.Provider
{
    public interface ICommonObjectIdReader
    {
        string ReadString();
        byte ReadByte();
        int ReadInt32();
    }
}
