// Stands in for the host framework's Siemens.Automation.DomainModel class SWObjectData, as the PLC languages name it.
namespace Siemens.Automation.DomainModel
{
    public class SWObjectData
    {
        /// <summary>The full name of the object type.</summary>
        public const string FullName = "Siemens.Automation.DomainModel.SWObjectData";

        public static readonly Siemens.Automation.ObjectFrame.Meta.TypeId TypeId = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateTypeId(7700532);

        // The relations a software object has as a core object (the object frame's, see CoreObject).
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId Parent = Siemens.Automation.ObjectFrame.CoreObject.Parent;
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId Target = Siemens.Automation.ObjectFrame.CoreObject.Target;
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId IsInstanceOf = Siemens.Automation.ObjectFrame.CoreObject.IsInstanceOf;
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId IsDerivedFrom = Siemens.Automation.ObjectFrame.CoreObject.IsDerivedFrom;

        /// <summary>The relations that lead to a software object: its target's software objects.</summary>
        public static class InRelations
        {
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId SWObjectsBelongingToMe = TargetData.SWObjectsBelongingToMe;
        }

        /// <summary>From a software object to the unit its unit element attributes name.</summary>
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId SWObjectData_IUnitElementAttributes_BaseUnitData = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(159788);

    }
}
