namespace Siemens.Welrator.Lang.IdentManager.DOLExternal.Tools {
    /// <summary>
    /// List requirements for use cases that are assigned to the IdentManager.DOLExternal.
    /// </summary>
    public static class Requirements {
        /// <summary>
        /// The requirement for handling xref locations.
        /// </summary>
        public static class LocationHandling {
            /// <summary>
            /// Must match the RequirementName used by the location use cases in UseCases, which
            /// repeat this text as literals.
            /// </summary>
            public const string Name = "LocationHandling";
            public const string Description = "As a client i will handle XRefLocations.";
        }
    }
}
