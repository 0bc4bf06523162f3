namespace Siemens.Welrator.Lang.IdentManager.DOLExternal.Tools {
    using Siemens.Automation.Basics.Feature;

    /// <summary>
    /// List usescases that are assigned to the IdentManager.DOLExternal.
    /// </summary>
    public static class UseCases {
        
        /// <summary>
        /// Add a location which is internal or external. For internal locations it has to check if he already contains one.
        /// </summary>
        public static class AddLocation {
            /// <summary>
            /// These constants are meant for attribute arguments, so they must stay compile-time
            /// constants.
            /// </summary>
            public const string Name = "AddLocation";
            public const string Description = "Add a Location with the given XrefLocation to the Ident";
            /// <summary>
            /// Kept equal to Requirements.LocationHandling.Name; change both together.
            /// </summary>
            public const string RequirementName = "LocationHandling";
            public const string RequirementDescription = "As a client i will handle XRefLocations.";
        }

        /// <summary>
        /// Counterpart of AddLocation and tied to the same LocationHandling requirement.
        /// </summary>
        public static class DeleteLocation {
            public const string Name = "DeleteLocation";
            public const string Description = "Remove a Location with the given XrefLocation from the Ident";
            public const string RequirementName = "LocationHandling";
            public const string RequirementDescription = "As a client i will handle XRefLocations.";
        }
    }
}
