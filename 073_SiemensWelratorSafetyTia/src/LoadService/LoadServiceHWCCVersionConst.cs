namespace Siemens.Welrator.Safety.Tia.LoadService
{
    /// <summary>
    /// The HWCC versions a failsafe program's info holds (its HWCCversion): none supported, or version 1.
    /// </summary>
    internal static class LoadServiceHWCCVersionConst
    {
        public const uint NoHWCCSupported = 0;

        public const uint HWCCVersion1 = 1;
    }
}
