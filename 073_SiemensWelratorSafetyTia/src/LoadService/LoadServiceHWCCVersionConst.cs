namespace Siemens.Welrator.Safety.Tia.LoadService
{
    /// <summary>
    /// The HWCC versions a failsafe program's info holds (its HWCCversion): none supported, or version 1.
    /// </summary>
    internal static class LoadServiceHWCCVersionConst
    {
        public const int NoHWCCSupported = 0;

        public const int HWCCVersion1 = 1;
    }
}
