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
        // Members the PLC languages name that this copy lacked (values follow the last one).
        Memory = 11,
        Input = 12,
        InputPeriphery = 13,
        Output = 14,
        OutputPeriphery = 15,
    }
}
