namespace Siemens.Welrator.PlcLanguages.BlockInterface.Ipi
{
    /// <summary>
    /// Default values used for copied member data.
    /// </summary>
    public static class MemberCopyDataConstants
    {
        /// <summary>
        /// The default accessibility of a member.
        /// </summary>
        public const string DefaultAccessibility = "Public";

        /// <summary>
        /// The default remanence for a classic target.
        /// </summary>
        public const string DefaultRemanenceClassicTarget = "Classic";

        /// <summary>
        /// The default remanence for a plus target.
        /// </summary>
        public const string DefaultRemanencePlusTarget = "Volatile";
    }
}
