namespace Siemens.Welrator.HwConfiguration.Basics.Services.Openness
{
    /// <summary>Raises the errors of the hardware configuration that a call through the public API gets.</summary>
    public static class HwcnOpnsExceptionFactory
    {
        /// <summary>A transfer area of the communication type can't be created (the interface doesn't offer the type).</summary>
        public static void ErrorCannotCreateTranferAreaOfType(string communicationType)
        {
            throw new ConfigOpennessUserException("PnFunctionsInterfaceSubmodulesFeedback", "OPN_CannotCreateTransferAreaOfType", communicationType);
        }
    }
}
