namespace Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.Methods
{
    /// <summary>Name and arguments of the method that asks a CPU whether a module may be plugged beside it.</summary>
    public static class CheckForAppropriateCPU
    {
        public const string Name = "CheckForAppropriateCPU";

        /// <summary>Names of the method's arguments.</summary>
        public static class PurposeKeys
        {
            public const string Purpose = "Purpose";
        }

        /// <summary>Values of the Purpose argument.</summary>
        public static class PurposeValues
        {
            public const string InterfaceSubModule = "InterfaceSubModule";
        }
    }
}
