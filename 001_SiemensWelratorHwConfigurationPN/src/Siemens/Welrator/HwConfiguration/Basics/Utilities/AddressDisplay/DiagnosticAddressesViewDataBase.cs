namespace Siemens.Welrator.HwConfiguration.Basics.Utilities.AddressDisplay
{
    public abstract class DiagnosticAddressesViewDataBase
    {
    }
}
