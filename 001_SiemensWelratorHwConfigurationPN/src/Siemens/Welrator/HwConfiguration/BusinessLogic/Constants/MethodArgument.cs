namespace Siemens.Welrator.HwConfiguration.BusinessLogic.Constants
{
    /// <summary>Names of arguments of the methods configuration objects offer.</summary>
    public static class MethodArgument
    {
        /// <summary>Whether the method checks before it acts.</summary>
        public const string Check = "Check";
    }
}
