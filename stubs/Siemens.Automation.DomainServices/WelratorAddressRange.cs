// Stands in for the host framework's Siemens.Automation.DomainServices enum WelratorAddressRange, as the PLC languages name it.
namespace Siemens.Automation.DomainServices
{
    public enum WelratorAddressRange
    {
        AddressRangeInvalid,
        I,
        E,
        Q,
        A,
        Timer,
        Counter,
        None,
        MK,
        DB,
        L,
        // Members the loader, online and Openness code names (aliases of the same members, or values after the highest).
        BITMEMORY = 11,
        DATA = 12,
        IECTIMER = 13,
        INPUT = 14,
        OUTPUT = 15,
        Memory = 16,
        Input = 17,
        InputPeriphery = 18,
        Output = 19,
        OutputPeriphery = 20,
        // The area of the open items' tags (no other copy gives its number: a value after the highest).
        OI2 = 21,
    }
}
