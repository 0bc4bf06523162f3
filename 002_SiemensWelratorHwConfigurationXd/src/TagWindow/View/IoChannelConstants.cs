namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.TagWindow.View
{
    /// <summary>
    /// Names of the properties of an IO channel in the tag window, and of the DLC that creates IO
    /// channels.
    /// </summary>
    internal static class IoChannelConstants
    {
        public const string IoChannelName = "IoChannelName";

        public const string IoChannelType = "IoChannelType";

        public const string IoChannelAddress = "IoChannelAddress";

        public const string IoChannelFinalIcon = "IoChannelFinalIcon";

        public const string FactoryDlc = "Siemens.Simatic.HwConfiguration.Basics.Browsing.IoChannels.IoChannelsFactory";
    }
}
