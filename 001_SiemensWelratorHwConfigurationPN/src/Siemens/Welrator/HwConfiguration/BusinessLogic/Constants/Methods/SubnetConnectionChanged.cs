namespace Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.Methods
{
    /// <summary>Arguments of the multicast method that tells an interface its subnet connection changed.</summary>
    public static class SubnetConnectionChanged
    {
        /// <summary>What happened to the connection (the method's "State" argument).</summary>
        public enum States
        {
            Connected,
            Disconnected,
            AfterInsertSubnet
        }
    }
}
