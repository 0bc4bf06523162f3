namespace Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.Methods
{
    /// <summary>Arguments of the multicast method that tells an interface its IO system connection changed.</summary>
    public static class IOSystemConnectionChanged
    {
        /// <summary>What happened to the connection (the method's "State" argument).</summary>
        public enum States
        {
            Connect,
            Connected,
            Disconnect,
            Disconnected,
            Deleted
        }
    }
}
