// Stand-in for the host framework: Siemens.Automation.DomainModel.TargetData, the relations of a target (the
// software side of a device item, e.g. a PLC's controller target): the target an IO controller belongs to, and its
// container. It is also the object type of the target an IPI file holds (its one TargetData object); its number is a free one.
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Private;

namespace Siemens.Automation.DomainModel
{
    public static class TargetData
    {
        /// <summary>The full name of the object type.</summary>
        public const string FullName = "Siemens.Automation.DomainModel.TargetData";

        public static readonly TypeId TypeId = GeneratedCodeHelper.CreateTypeId(7700007);

        public static readonly RelationId Target = Siemens.Automation.ObjectFrame.CoreObject.Target;
        /// <summary>The objects whose target this is (the inverse of Target).</summary>
        public static readonly RelationId InverseTarget = Siemens.Automation.ObjectFrame.CoreObject.InRelations.InverseTarget;
        public static readonly RelationId Container = DeviceItemData.Container;
        /// <summary>The loadable hardware configurations (system data) of the target.</summary>
        public static readonly RelationId LoadableHWConfiguration = GeneratedCodeHelper.CreateRelationId(7700601);

        /// <summary>The software objects that belong to the target.</summary>
        public static readonly RelationId SWObjectsBelongingToMe = GeneratedCodeHelper.CreateRelationId(7743008);
        /// <summary>The items of the target.</summary>
        public static readonly RelationId TargetItems = GeneratedCodeHelper.CreateRelationId(7743009);
        /// <summary>The folders of the target (e.g. its program blocks folder).</summary>
        public static readonly RelationId Folders = GeneratedCodeHelper.CreateRelationId(7743022);
    }
}
