// Stands in for the host framework's Siemens.Automation.CommonServices.Library.Model.VersionObjectBase: the base object
// type of a version of a library type, with its link to the type it is a version of.
namespace Siemens.Automation.CommonServices.Library.Model
{
    public static class VersionObjectBase
    {
        /// <summary>The full name of the object type.</summary>
        public const string FullName = "Siemens.Automation.CommonServices.Library.Model.VersionObjectBase";

        public static readonly Siemens.Automation.ObjectFrame.Meta.TypeId TypeId = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateTypeId(7700705);

        /// <summary>From the version to its type object.</summary>
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId VersionObjectToTypeObject = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(7700706);
    }
}
