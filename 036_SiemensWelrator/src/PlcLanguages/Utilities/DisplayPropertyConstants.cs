namespace Siemens.Welrator.PlcLanguages.Utilities
{
    /// <summary>
    /// Names of the properties blocks and data types show, as their property adapter dictionaries look them up.
    /// </summary>
    public static class DisplayPropertyConstants
    {
        public const string Title = "Title";
        public const string Comment = "Comment";
        public const string Number = "Number";
        public const string UINumber = "UINumber";
        public const string InterfaceChecksum = "InterfaceChecksum";
        public const string LibraryTypeDisplayVersion = "LibraryTypeDisplayVersion";
        public const string LibraryTypeState = "LibraryTypeState";
        public const string UsedCultures = "UsedCultures";
        public const string AssignedCultures = "AssignedCultures";
    }
}
