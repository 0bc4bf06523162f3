namespace Siemens.Welrator.HwConfiguration.Basics.Basics.Actions
{
    public class PnDnsAddressContainer
    {
    }
}
