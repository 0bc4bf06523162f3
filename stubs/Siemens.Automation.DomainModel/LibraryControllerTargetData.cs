// Stands in for the host framework's Siemens.Automation.DomainModel.LibraryControllerTargetData: the type of the
// controller target a library holds its PLC types under.
namespace Siemens.Automation.DomainModel
{
    public static class LibraryControllerTargetData
    {
        /// <summary>The full name of the object type.</summary>
        public const string FullName = "Siemens.Automation.DomainModel.LibraryControllerTargetData";

        public static readonly Siemens.Automation.ObjectFrame.Meta.TypeId TypeId = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateTypeId(7700535);
    }
}
