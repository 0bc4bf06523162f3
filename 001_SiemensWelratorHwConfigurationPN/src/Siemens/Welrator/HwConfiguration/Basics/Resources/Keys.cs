namespace Siemens.Welrator.HwConfiguration.Basics.Resources
{
    /// <summary>Keys of values the hardware configuration passes by name (e.g. in method arguments).</summary>
    public static class Keys
    {
        public const string Container = "Container";

        public const string PositionNumber = "PositionNumber";
    }
}
