// Stands in for the host framework's Siemens.Automation.CommonServices.CommonObjectIdService.Provider interface ICommonObjectIdWriter, as the PLC languages name it.
namespace Siemens.Automation.CommonServices.CommonObjectIdService.Provider
{
    public interface ICommonObjectIdWriter
    {
        /// <summary>Writes a text part of the id.</summary>
        void WriteString(string value);
        void WriteByte(byte value);
        void WriteInt32(int value);
    }
}
