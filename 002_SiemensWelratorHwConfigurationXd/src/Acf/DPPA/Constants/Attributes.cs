namespace Siemens.Welrator.HwConfiguration.Constants
{
    /// <summary>
    /// Names of the hardware-model attributes the DP/PA master reads and writes (each the attribute's name as
    /// the model stores it).
    /// </summary>
    internal static class Attributes
    {
        public const string Name = "Name";

        public const string PositionNumber = "PositionNumber";

        public const string NodePBMpiAddress = "NodePBMpiAddress";

        public const string NetBaudrate = "NetBaudrate";

        public const string YLinkMode = "YLinkMode";

        /// <summary>The interface module's range of master system numbers.</summary>
        public const string MastersystemNumberMin = "MastersystemNumberMin";

        public const string MastersystemNumberMax = "MastersystemNumberMax";

        /// <summary>The master system's range of numbers, as the IO system's business logic reads it.</summary>
        public const string MinMastersystemNumber = "MinMastersystemNumber";

        public const string MaxMastersystemNumber = "MaxMastersystemNumber";
    }
}
