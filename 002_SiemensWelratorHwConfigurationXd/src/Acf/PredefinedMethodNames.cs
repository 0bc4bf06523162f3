namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf
{
    /// <summary>
    /// Names of the model methods that the ACFs register and call by name on a hardware object's base actions.
    /// </summary>
    internal static class PredefinedMethodNames
    {
        public const string CheckConsistency = "CheckConsistency";

        public const string MastersystemConnectionChanged = "MastersystemConnectionChanged";

        public const string ProcessPrintAnchor = "ProcessPrintAnchor";

        public const string CheckExchangeAvailable = "CheckExchangeAvailable";
    }
}
