namespace Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.Methods
{
    /// <summary>Names of the generic methods the OPC UA server certificate settings call.</summary>
    public static class OpcUaServerCertificateMethods
    {
        /// <summary>Whether a user is logged in to the project (its return value: a bool).</summary>
        public const string GenericMethodIsUserLoggedIn = "GenericMethodIsUserLoggedIn";
    }
}
