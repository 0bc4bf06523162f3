// Stands in for the host framework's Siemens.Automation.OnlineAccess.OnlineInterface enum PLCTypeId, as the PLC languages
// name it: the type codes of the values a control-and-monitor request reads or writes (TIMER goes as the raw code 52).
namespace Siemens.Automation.OnlineAccess.OnlineInterface
{
    public enum PLCTypeId : byte
    {
        Bool = 1,
        IntegerU = 2,
        IntegerS = 3,
        FloatingPoint = 4,
        WChar = 5,
        Date = 6,
        TimeOfDay = 7,
        Time = 8,
        S5Time = 9,
        DateAndTime = 10,
    }
}
