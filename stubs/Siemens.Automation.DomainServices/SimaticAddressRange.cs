// Stands in for the host framework's Siemens.Automation.DomainServices enum SimaticAddressRange, as the PLC languages name it.
namespace Siemens.Automation.DomainServices
{
    public enum SimaticAddressRange
    {
        IAddressRange,
        QAddressRange,
        AMAddressRange,
        TAddressRange,
        CAddressRange,
        PCT,
        PCQ,
        PZ,
        S7T,
        S7C,
        None,
        M,
        I,
        Q,
        PE,
        PA,
        PPI,
        PPO,
        Input,
        Output,
        Memory,
    Counter,
    DBArea,
    Invalid,
    Peripheral,
    Timer,
    // Members the PLC languages name that this copy lacked (values follow the last one).
    Undefined = 26,
    Temporary = 27,
    }
}
