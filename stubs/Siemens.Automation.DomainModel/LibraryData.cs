// Stands in for the host framework's Siemens.Automation.DomainModel.LibraryData: the object type of a library's root.
namespace Siemens.Automation.DomainModel
{
    public static class LibraryData
    {
        /// <summary>The full name of the object type.</summary>
        public const string FullName = "Siemens.Automation.DomainModel.LibraryData";

        public static readonly Siemens.Automation.ObjectFrame.Meta.TypeId TypeId = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateTypeId(7700701);
    }
}
