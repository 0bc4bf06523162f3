// Stands in for the host framework's Siemens.Automation.ObjectFrame.ICoreAttributesConstants.
namespace Siemens.Automation.ObjectFrame
{
    /// <summary>Names of the core attributes and time stamps of an object.</summary>
    public static class ICoreAttributesConstants
    {
        public const string NAME = "Name";
        public const string CREATION_TIME = "CreationTime";
        public const string MODIFIED = "Modified";
        public const string INTERFACE_MODIFIED = "InterfaceModified";
        public const string LOAD_RELEVANT_MODIFIED = "LoadRelevantModified";
    }
}
