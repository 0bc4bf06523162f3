// Stands in for the host framework's Siemens.Automation.CommonServices.Library.Model.TypeObjectBase: the base object
// type of a library type (whose versions are VersionObjectBase objects), as the safety program tests objects for it.
namespace Siemens.Automation.CommonServices.Library.Model
{
    public static class TypeObjectBase
    {
        /// <summary>The full name of the object type.</summary>
        public const string FullName = "Siemens.Automation.CommonServices.Library.Model.TypeObjectBase";

        public static readonly Siemens.Automation.ObjectFrame.Meta.TypeId TypeId = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateTypeId(7700708);
    }
}
