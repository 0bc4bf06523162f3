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
    }
}
