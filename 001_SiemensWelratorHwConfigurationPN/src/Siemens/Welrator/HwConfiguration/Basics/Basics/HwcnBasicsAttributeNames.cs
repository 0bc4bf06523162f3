namespace Siemens.Welrator.HwConfiguration.Basics.Basics
{
    /// <summary>Names of attributes of submodules and interfaces the frame length checks read.</summary>
    public static class HwcnBasicsAttributeNames
    {
        public const string IsSharedDeviceCapable = "IsSharedDeviceCapable";

        public const string PnIOCSLength = "PnIOCSLength";

        public const string PnIOPSLength = "PnIOPSLength";

        public const string PnIoNettoDataLengthIncludesIOxS = "PnIoNettoDataLengthIncludesIOxS";
    }
}
