namespace Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.Methods
{
    /// <summary>Arguments of the method that tells the device items of an interface that its master system connection changed.</summary>
    public static class MastersystemConnectionChanged
    {
        /// <summary>What happened to the connection.</summary>
        public enum States
        {
            Created,
            Deleted,
            Connected,
            Disconnected
        }

        /// <summary>The side the interface is on.</summary>
        public enum Roles
        {
            Controller
        }
    }
}
