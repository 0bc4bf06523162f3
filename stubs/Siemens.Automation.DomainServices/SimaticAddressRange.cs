// Stands in for the host framework's Siemens.Automation.DomainServices enum SimaticAddressRange, as the PLC languages name it.
namespace Siemens.Automation.DomainServices
{
    public enum SimaticAddressRange
    {
        // The areas of inputs, outputs, bit memory, timers and counters are 1 to 5 (the online tag list and the IQM array
        // upload take them by these numbers, as the online areas 80, 81, 82, 84, 83); the download's rules and the online
        // tag list name them under two names each.
        IAddressRange = 1,
        QAddressRange = 2,
        AMAddressRange = 3,
        TAddressRange = 4,
        CAddressRange = 5,
        PCT = IAddressRange,
        PCQ = QAddressRange,
        PZ = AMAddressRange,
        S7T = TAddressRange,
        S7C = CAddressRange,
        None = 10,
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
    Marker = 37,
        Undefined = 38,
        Temporary = 39,
        // The tag areas by their memory names (the download's model diff reads the areas 80–84 under these names, the
        // online tag list under the short ones).
        RetentiveMemory = PCT,
        CoutingMemory = PCQ,
        TimerMemory = PZ,
        S7TimerMemory = S7T,
        S7CounterMemory = S7C,
        // The five areas as the tag table upload gathers them (in the same order).
        INPUT = PCT,
        OUTPUT = PCQ,
        BITMEMORY = PZ,
        DATA = S7T,
        IECTIMER = S7C,
        // The retain memory areas the upload sets sizes for (no other copy gives their numbers: values after the highest).
        Bit = 40,
        Word = 41,
        Double = 42,
    }
}
