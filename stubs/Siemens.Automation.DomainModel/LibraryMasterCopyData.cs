// Stands in for the host framework's Siemens.Automation.DomainModel class LibraryMasterCopyData, as the PLC languages name it.
namespace Siemens.Automation.DomainModel
{
    public class LibraryMasterCopyData
    {
        /// <summary>The full name of the object type.</summary>
        public const string FullName = "Siemens.Automation.DomainModel.LibraryMasterCopyData";

        public static readonly Siemens.Automation.ObjectFrame.Meta.TypeId TypeId = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateTypeId(7743005);

        /// <summary>The parts a master copy shows (its visible parts).</summary>
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId VisibleParts = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(7743102);

        /// <summary>The master copy a visible part belongs to.</summary>
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId VisiblePartInverse = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(7743006);
    }
}
