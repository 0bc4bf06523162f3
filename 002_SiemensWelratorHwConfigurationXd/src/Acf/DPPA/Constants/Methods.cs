namespace Siemens.Welrator.HwConfiguration.Constants
{
    /// <summary>
    /// Names of the model methods the DP/PA master calls by name.
    /// </summary>
    internal static class Methods
    {
        public const string GetUsedPositionNumbers = "GetUsedPositionNumbers";

        public const string CreateMastersystem = "CreateMastersystem";

        public const string CreateSubnet = "CreateSubnet";
    }
}
