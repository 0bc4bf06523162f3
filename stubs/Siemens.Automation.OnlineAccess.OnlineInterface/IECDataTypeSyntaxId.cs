// Stands in for the host framework's Siemens.Automation.OnlineAccess.OnlineInterface enum IECDataTypeSyntaxId, as the PLC
// languages name it: the data type codes of the values a device sends in a variable request (the codes of an ANY pointer).
namespace Siemens.Automation.OnlineAccess.OnlineInterface
{
    public enum IECDataTypeSyntaxId : byte
    {
        Bool = 0x01,
        Byte = 0x02,
        Char = 0x03,
        Word = 0x04,
        Int = 0x05,
        Dword = 0x06,
        Dint = 0x07,
        Real = 0x08,
        Date = 0x09,
        TimeOfDay = 0x0A,
        Time = 0x0B,
        S5Time = 0x0C,
        DateAndTime = 0x0E,
        String = 0x13,
        TIMER = 0x1D,
    }
}
