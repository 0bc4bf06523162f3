namespace Siemens.Welrator.HwConfiguration.Basics.Utilities.MachineTailor
{
    public static class MachineTailorUtility
    {
    }
}
