namespace Siemens.Welrator.Safety.Printing
{
    /// <summary>
    /// F-Passivation text definitions
    /// </summary>
    public static class FPassivationTexts
    {

        /// <summary>
        /// Constant for text Channel
        /// </summary>
        public const string Channel = "Channel";

        /// <summary>
        /// Constant for text device/module
        /// </summary>
        public const string Module = "Device/Module";
    }
}
