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
        // Members the loader, online and Openness code names (aliases of the same members, or values after the highest).
        CArea = 26,
        IArea = 27,
        IPN = 28,
        MARKER = 29,
        MArea = 30,
        MPB = 31,
        Other = 32,
        PQPN = 33,
        QArea = 34,
        QPB = 35,
        TArea = 36,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        Undefined = 37,
        Temporary = 38,
    }
}
