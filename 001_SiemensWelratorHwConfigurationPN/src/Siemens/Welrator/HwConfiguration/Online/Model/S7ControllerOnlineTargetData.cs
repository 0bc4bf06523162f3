namespace Siemens.Welrator.HwConfiguration.Online.Model
{
    /// <summary>Type name of the online controller target (the PLC's software side as read from the device).</summary>
    public static class S7ControllerOnlineTargetData
    {
        /// <summary>Name of the object type.</summary>
        public const string FullName = "Siemens.Welrator.HwConfiguration.Online.Model.S7ControllerOnlineTargetData";
    }
}
