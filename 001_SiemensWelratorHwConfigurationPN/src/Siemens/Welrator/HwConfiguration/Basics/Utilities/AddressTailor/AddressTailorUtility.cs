namespace Siemens.Welrator.HwConfiguration.Basics.Utilities.AddressTailor
{
    public static class AddressTailorUtility
    {
    }
}
