namespace Siemens.TechTrace.Device.Plc.S71500.Commands
{
    /// <summary>
    /// Necessary commands for device scope when the device requests plc commands
    /// </summary>
    internal static class PlcCommand
    {
        /// <summary>
        /// Command ids are namespaced strings, so renaming one breaks any sender that uses the old
        /// value.
        /// </summary>
        public const string GetJobs = "TechTrace.GetJobs";

        /// <summary>
        /// Base command for ident handling
        /// </summary>
        public const string AdaptIdents = "TechTrace.AdaptIdents";

        /// <summary>
        /// This command is sent if a new signal ident is selected
        /// </summary>
        public const string ReloadSignalIdents = "TechTrace.ReloadSignalIdents";

        public const string UpdateAddressMnemonic = "TechTrace.UpdateAddressMnemonic";    
    
        /// <summary>
        /// Used as structure for the argument in the AdaptIdents command to make sure the signal generation keeps some order
        /// </summary>
        public static class AdaptIdentsArgument
        {
            /// <summary>
            /// Argument keys are taken from nameof, so renaming a constant also changes its key
            /// string.
            /// </summary>
            public const string InvalidIdents = nameof(InvalidIdents);
            public const string HasDirtyCycleTime = nameof(HasDirtyCycleTime);
        }
    }
}
