// Stand-in for the host framework: Siemens.Automation.ObjectFrame.CoreLibraryMasterCopy, the object type of a master
// copy (and of the master copy root) in a library.
namespace Siemens.Automation.ObjectFrame
{
    public static class CoreLibraryMasterCopy
    {
        /// <summary>The full name of the object type.</summary>
        public const string FullName = "Siemens.Automation.ObjectFrame.CoreLibraryMasterCopy";

        public static readonly Meta.TypeId TypeId = Private.GeneratedCodeHelper.CreateTypeId(7700753);
    }
}
