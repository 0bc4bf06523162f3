// Stands in for the host framework's Siemens.Automation.DomainModel class LibraryTypeData, as the PLC languages name it.
namespace Siemens.Automation.DomainModel
{
    public class LibraryTypeData
    {
        /// <summary>The parts of the type that are visible (its versions' visible parts).</summary>
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId VisibleParts = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(7743001);

        /// <summary>From a visible part back to its type (the object frame's, see CoreObject).</summary>
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId VisiblePartInverse = Siemens.Automation.ObjectFrame.CoreObject.VisiblePartInverse;

        /// <summary>The library type version an instance is an instance of.</summary>
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId IsInstanceOf = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(7743101);

        /// <summary>The objects the type derives to.</summary>
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId DerivesTo = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(7743002);
    }
}
