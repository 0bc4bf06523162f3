// Stand-in for the host framework: Siemens.Automation.DomainServices.CommonTypeSystem model type StructureRoot, the object
// type of the root of a structure of the common type system (tested by its type).
namespace Siemens.Automation.DomainServices.CommonTypeSystem
{
    public static class StructureRoot
    {
        /// <summary>The full name of the object type.</summary>
        public const string FullName = "Siemens.Automation.DomainServices.CommonTypeSystem.StructureRoot";
    }
}
