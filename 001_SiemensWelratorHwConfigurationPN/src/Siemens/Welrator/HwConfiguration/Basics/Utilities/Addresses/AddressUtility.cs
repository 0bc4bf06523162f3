namespace Siemens.Welrator.HwConfiguration.Basics.Utilities.Addresses
{
    public static class AddressUtility
    {
    }
}
