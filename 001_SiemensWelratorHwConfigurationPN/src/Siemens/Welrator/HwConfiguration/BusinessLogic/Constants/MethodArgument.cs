namespace Siemens.Welrator.HwConfiguration.BusinessLogic.Constants
{
    /// <summary>Names of the arguments the model's objects' methods take.</summary>
    public static class MethodArgument
    {
        /// <summary>Whether the method only checks whether it could run (false: it runs).</summary>
        public const string Check = "Check";
    }
}
