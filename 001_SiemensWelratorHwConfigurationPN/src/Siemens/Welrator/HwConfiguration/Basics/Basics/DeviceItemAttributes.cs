namespace Siemens.Welrator.HwConfiguration.Basics.Basics
{
    /// <summary>Names of type attributes of device items.</summary>
    public static class DeviceItemAttributes
    {
        public const string DeviceItemType = "DeviceItemType";
    }
}
