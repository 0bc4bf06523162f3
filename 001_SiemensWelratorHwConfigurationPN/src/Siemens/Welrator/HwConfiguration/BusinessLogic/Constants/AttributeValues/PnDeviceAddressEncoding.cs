namespace Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues
{
    /// <summary>The address mode flags of a device in its SDB: how its IP suite and name are given.</summary>
    public static class PnDeviceAddressEncoding
    {
        /// <summary>The IP suite and name are set another way than by the configuration (the S7 user program), as an IO device's "IP suite via other path" (5).</summary>
        public const uint S7_User_ID_Version = 5;
    }
}
